using UnityEngine;

[System.Serializable]
public class AccessItterator
{
	public Voxel voxel;
	public ObjetDynamique[] liste;
	public int i;

	public AccessItterator(Voxel voxel)
	{
		this.voxel = voxel;
		liste = new ObjetDynamique[voxel.listeAcces.Count];
		voxel.listeAcces.CopyTo(liste);
		i = 0;
	}

	public virtual ObjetDynamique next
	{
		get
		{
			// Stops at the end or at the first entry that cannot Accede voxel.index; i then stays
			// put, so later calls keep returning null.
			if (i >= liste.Length || !((AvecAcces)liste[i]).Accede(voxel.index))
				return null;
			ObjetDynamique courant = liste[i];
			i++;
			return courant;
		}
	}
}
