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
			// Entries that can no longer Accede voxel.index (moved since) are passed over, so the
			// entries after them are still reached.
			while (i < liste.Length && !((AvecAcces)liste[i]).Accede(voxel.index))
				i++;
			if (i >= liste.Length)
				return null;
			ObjetDynamique courant = liste[i];
			i++;
			return courant;
		}
	}
}
