using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The phrase books of Info/Livres/&lt;nom&gt;.txt. A book is read into pages of phrases (Lire), then
/// handed phrase by phrase to the compiler of that book (Compile); a book with no compiler is
/// only read. Format, one phrase a line:
///   [Nom]                     opens the page "Nom" (phrases before the first one are on page "")
///   entete                    a phrase with no terms, e.g. "MENU Miner"
///   entete: terme | terme     a phrase with terms, e.g. "Tooltip: Creuser ici"
/// Lines are trimmed; blank lines and lines starting with "//" are skipped.
/// </summary>
public class Livre
{
	public class Phrase
	{
		public string entete;
		public string[] terme;

		public Phrase(string ligne)
		{
			int separateur = ligne.IndexOf(':');
			entete = (separateur < 0 ? ligne : ligne.Substring(0, separateur)).Trim();
			string reste = separateur < 0 ? string.Empty : ligne.Substring(separateur + 1).Trim();
			terme = reste.Length == 0 ? new string[0] : Array.ConvertAll(reste.Split('|'), t => t.Trim());
		}
	}

	public class Page
	{
		public string entete;
		public List<Phrase> phrases = new List<Phrase>();
	}

	public static Dictionary<string, Livre> livres = new Dictionary<string, Livre>();

	static Dictionary<string, Action<Phrase, PhraseCompileInfo>> compilateurs = new Dictionary<string, Action<Phrase, PhraseCompileInfo>>
	{
		{ "MenusGroupe", Groupe.CompilePhrase },
	};

	public List<Page> pages = new List<Page>();

	public static void Lire(string nom)
	{
		Livre livre = new Livre();
		Page page = new Page { entete = string.Empty };
		livre.pages.Add(page);
		foreach (string brute in File.ReadAllLines("Info/Livres/" + nom + ".txt"))
		{
			string ligne = brute.Trim();
			if (ligne.Length == 0 || ligne.StartsWith("//")) continue;
			if (ligne.StartsWith("[") && ligne.EndsWith("]")) livre.pages.Add(page = new Page { entete = ligne.Substring(1, ligne.Length - 2).Trim() });
			else page.phrases.Add(new Phrase(ligne));
		}
		livres[nom] = livre;
	}

	public static void Compile(string nom)
	{
		Action<Phrase, PhraseCompileInfo> compilateur;
		if (!compilateurs.TryGetValue(nom, out compilateur)) return;
		PhraseCompileInfo info = new PhraseCompileInfo();
		foreach (Page page in livres[nom].pages)
		{
			info.page = page;
			foreach (Phrase phrase in page.phrases) compilateur(phrase, info);
		}
	}
}
