/// <summary>
/// Objects registered by voxel cell, found again by cell or within a sphere. An id is handed out
/// once and then moved from cell to cell with Update; cell 0 means "position unknown", and an
/// object there is found by no query.
/// </summary>
public abstract class Detecteur
{
	public abstract int NouvelIdentifiant(object objet);
	public abstract void Update(int index, int identifiant);
	/// <summary>-1 when no object sits at that cell.</summary>
	public abstract int GetIdentifiant(int index);
	/// <summary>Throws KeyNotFoundException for an unknown id.</summary>
	public abstract void Oublier(int identifiant);
	/// <summary>Objects whose cell lies within rayon cells of the cell index (border included).</summary>
	public abstract object[] CheckSphere(int index, float rayon);
}
