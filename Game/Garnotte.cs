/*
 * Spawns and tracks small debris pieces of a mined material. Batire loads four prefab variants per
 * type; Nouvelle scatters several pieces with an explosion kick, while CreerSilencieusement makes
 * one and passes it to TraiterRigidbody. Each piece is recorded in liste by instance ID as [type,
 * creation time, object] and in garnottes, and GetDataList turns the live ones into GarnotteInfo.
 * Pieces created while building is not at rest are held in physics, non-kinematic with colliders
 * off, until Activer freezes them again; a piece given a cible flies into that voxel and is
 * removed.
 */
using UnityEngine;
using System.Collections;

public class Garnotte : MonoBehaviour {

	[System.NonSerialized] public static Classeur<GameObject> garnottes = new Classeur<GameObject>();
	[System.NonSerialized] public static Hashtable liste = new Hashtable();
	[System.NonSerialized] public static Hashtable objets = new Hashtable();
	[System.NonSerialized] public static System.Collections.Generic.HashSet<GameObject> physics = new System.Collections.Generic.HashSet<GameObject>();
	public Brixtron cible;
	public int type;
	public float delais;

	public static GameObject CreerSilencieusement(int type, Vector3 position){
		// Picks variant 1 to 4; Min keeps a Random.value of exactly 1, which floors to 4, at
		// variant 4 instead of 5.
		int n = Mathf.Min(3,Mathf.FloorToInt(UnityEngine.Random.value*(3+1)))+1;
		var creation = Instantiate(((GameObject[])objets[type])[n-1],position,Quaternion.identity) as GameObject;
		// Three named types override the prefab material; any other type keeps it.
		if (Equals(Contenant.noms[type], "Blue crystal")){
			creation.renderer.material = Resources.Load("Prefabs/Roches et garnottes/Materials/GarnotteCrystal_Mat") as Material;
		} 
		if (Equals(Contenant.noms[type], "Tron stone")){
			creation.renderer.material = Resources.Load("Prefabs/Roches et garnottes/Materials/GarnotteBricktron_Mat") as Material;
		}
		if (Equals(Contenant.noms[type], "Orange crystal")){
			creation.renderer.material = Resources.Load("Prefabs/Roches et garnottes/Materials/GarnotteOrange_Mat") as Material;
		}

		creation.name = "garnotte "+Time.time;
		Neo.ClasseMoi("Debris",creation);
		liste.Add(creation.GetInstanceID(),new UnityScript.Lang.Array(new object[]{type,Time.time,creation}));
		garnottes.Add(creation);
		TraiterRigidbody(creation);
		return creation;
	}

	public static void Nouvelle(int index, int qte, int type){
		Nouvelle(index, qte, type, true);
	}

	public static void Nouvelle(int index, int qte, int type, bool naturelle){
		Nouvelle(Voxel.GetVecteur(index), qte, type, naturelle);
	}

	public static void Nouvelle(Vector3 position, int qte, int type, bool naturelle){
		// Types with no bit in the Contenant.garnottes mask spawn nothing.
		if ((type & Contenant.garnottes) == 0) return;
		// Natural spawns scale by the game mode factor, e.g. qte 4 at factor 0.5 gives 2.
		if (naturelle) qte = Mathf.RoundToInt(qte*Neo.gameMode.rockGenerationFactor);
		for (var i=0; i<qte; i++){
			int n = Mathf.Min(3,Mathf.FloorToInt(Random.value*(3+1)))+1;
			var creation = Instantiate(((GameObject[])objets[type])[n-1],position+Random.insideUnitSphere/2,Quaternion.identity) as GameObject;
			if (Equals(Contenant.noms[type], "Blue crystal")){
				creation.renderer.material = Resources.Load("Prefabs/Roches et garnottes/Materials/GarnotteCrystal_Mat") as Material;
			} 
			if (Equals(Contenant.noms[type], "Tron stone")){
				creation.renderer.material = Resources.Load("Prefabs/Roches et garnottes/Materials/GarnotteBricktron_Mat") as Material;
			}
			if (Equals(Contenant.noms[type], "Orange crystal")){
				creation.renderer.material = Resources.Load("Prefabs/Roches et garnottes/Materials/GarnotteOrange_Mat") as Material;
			}

			creation.name = "garnotte "+Time.time;
			Neo.ClasseMoi("Debris",creation);
			// Pushes away from the voxel centre, which is position plus half a unit on each axis.
			creation.rigidbody.AddExplosionForce(3,position+Vector3.one/2,2,2);
			liste.Add(creation.GetInstanceID(),new UnityScript.Lang.Array(new object[]{type,Time.time,creation}));
			garnottes.Add(creation);
		}
	}

	public static void TraiterRigidbody(GameObject objet){
		// Acts only while construction has not started or the worker collider or the architect is
		// not at rest; otherwise the object is left as it is.
		if (!Architecte.commence || !Architecte.colliderOuvrier.AuRepos() || !Architecte.AuRepos()){
			if (objet.rigidbody) {
				objet.rigidbody.isKinematic = false;
				objet.collider.enabled = false;
				physics.Add(objet);
				// Only the entry that makes the set non-empty starts the Activer loop; later ones
				// join the pending set.
				if (physics.Count <= 1){
					Activer();
				}
			}
		}
	}

	/// <summary>
	/// Polls until construction has started and everything is at rest, then makes each surviving
	/// object kinematic with its collider on and empties the set; otherwise it reschedules itself
	/// through Neo.Relais with zero delay.
	/// </summary>
	static void Activer(){
		if (Architecte.commence && Architecte.colliderOuvrier.AuRepos() && Architecte.AuRepos()){
			foreach (var objet in physics) {
				if (objet) {
					objet.rigidbody.isKinematic = true;
					objet.collider.enabled = true;
				}
			}
			physics.Clear();
		}
		else {
			Neo.Relais(Activer,0);
		}
	}

	public static UnityScript.Lang.Array GetDataList(){
		var infos = new UnityScript.Lang.Array();
		foreach (UnityScript.Lang.Array ligne in liste.Values) {
			var garnotte = ligne[2] as GameObject;
			// Entries whose object has been destroyed are skipped but stay in liste.
			if (garnotte){
				infos.Add(new GarnotteInfo(garnotte.transform.position, (int)ligne[0]));
			}
		}
		return infos;
	}
	void Update(){
		if (cible) {
			// Zero marks the start of the flight; the speed then grows with the time since, e.g. 1
			// s in gives 10 units per second.
			if (delais == 0) delais = Time.time;
			// The rigidbody is removed so physics does not fight the scripted move.
			if (rigidbody) Architecte.RemoveComponent(this.rigidbody);
			this.transform.position = Vector3.MoveTowards(this.transform.position, Voxel.GetVecteur(cible.index) + Vector3.one/2,10*Time.deltaTime*(Time.time-delais));
			// Once within half a unit of the voxel centre, the piece is removed.
			if ((this.transform.position-(Voxel.GetVecteur(cible.index) + Vector3.one/2)).magnitude < 0.5f){
				Architecte.RemoveComponent(this.gameObject);
			}
		}
	}
    public static void Batire() {
        // Each type key gets its own array holding the same four prefabs, Garnotte1 to Garnotte4.
        foreach (int type in Contenant.poids.Keys) {
            GameObject[] lst = new GameObject[4];
            var folder = "Prefabs/Roches et garnottes/Garnotte";
            for (var i = 1; i < (4 + 1); i++) {
                lst[i - 1] = Resources.Load((folder + i)) as GameObject;
            }
            objets.Add(type, lst);
        }
    }
}

public class GarnotteInfo {
	public Vector3 position;
	public int type;
	public GarnotteInfo(Vector3 position, int type){
		this.position = position;
		this.type = type;
	}
}
