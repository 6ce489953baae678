/// <summary>Something that belongs to a task group (Groupe).</summary>
public interface AvecGroupe
{
	/// <summary>Stops (true) or resumes (false) the holder's own jobs; those without jobs ignore it.</summary>
	void Ferme(bool ferme) { }
}
