/// <summary>
/// What a book's compiler knows besides the phrase: the page the phrase is on.
/// </summary>
public class PhraseCompileInfo
{
	public Livre.Page page;
}
