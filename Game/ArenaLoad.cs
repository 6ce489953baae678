/*
 * Builds a multi-player arena from one corner of map data. GetMonde reads the corner zones, copies
 * each into up to three other zone slots and turns every copy's cells, and GetArbre repeats the
 * tree list once per player with the matching turn. Doodads, dynamic objects and voxel deltas are
 * instead turned once, by the transform the local player's index picks, and index 0 leaves them
 * unchanged. Every transform family uses one slot order: 1 is a half turn, and 2 and 3 are quarter
 * turns in opposite senses. num_of_players, from OnPopulation or the constructor's default of 4,
 * sets how many copies GetMonde, GetArbre and GetBaliseHighests make.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using Newtonsoft.Json;

[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class ArenaLoad : LoadStrategy
{
	delegate void transposeIndex(int zone, int x, int z, byte[] mondeData, int[] zonesIndex, byte[] original);
	delegate string transposeDoodad(int index);
	delegate void transposeObjet(object obj);
	delegate int transposeVoxel(int index);

	/// <summary>
	/// zoneOccupation has three rows and the transform arrays have four entries, so values from 1
	/// to 4 stay in range.
	/// </summary>
	public int num_of_players; //= 4
	public ArenaLoad()
	{
		num_of_players = 4;
	}
	public static new ArenaLoad Instantiate()
	{
		return (ArenaLoad) Neo.AddStrategy(typeof(ArenaLoad));
	}
	override
	public void OnPopulation(Hashtable ht)
	{
		// Convert.ToInt32 gives 0 for a null "max" entry and throws for text that is not a number.
		num_of_players = Convert.ToInt32(ht ["max"]);
	}

	override
	public Monde GetMonde ()
	{
		Architecte.logger.Info("ArenaLoad.GetMonde()");
		int z = 0, i = 0, k = 0;

		string filepath = Uri + "Monde_";
		Architecte.logger.Info ("LoadStrategy.GetMonde() - Monde files path is:" + filepath);
		byte[] mondeData = null;
		// One flag and one byte offset per zone slot; an offset in zonesIndex only means something
		// where zonesOccupees is true.
		bool[] zonesOccupees = new bool[64];
		int[] zonesIndex = new int[64];
		int zcount = 0;
		// Used as a first-in, first-out queue: the first loop pushes zone arrays in the order the
		// second loop shifts them out.
		UnityScript.Lang.Array zoneDatas = new UnityScript.Lang.Array();
		// Column z of zoneOccupation gives the slots that copies of cornerZones[z] go to, one row
		// per extra player; for example, zone 0 is copied to 27, 24 and 3.
		int[] cornerZones = {0,8,1,9};
		int[][] zoneOccupation = { 
			new int[] { 27,19,26,18 },
			new int[] { 24,25,16,17 },
			new int[] { 3,2,11,10 }
		};
		// Each corner zone is followed by its copies, in the same order as the first loop pushes
		// them, so Shift hands the right array to each slot. Unoccupied slots are skipped on both
		// sides, so with fewer players or a missing file the order still lines up.
		int[] transposeVoxelOrder = {0,27,24,3,8,19,25,2,1,26,16,11,9,18,17,10};
		
		// Indexed by position in transposeVoxelOrder, not by zone. The originals at positions 0,
		// 4, 8 and 12 are kept, and the copies from rows 0, 1 and 2 of zoneOccupation get
		// transposeIndex1, 2 and 3 over a 256 by 256 cell grid.
		object[][] transpose = { 
			new object[]{ null,0 }, // A
			new object[]{ new transposeIndex(transposeIndex1),256 },
			new object[]{ new transposeIndex(transposeIndex2),256 },
			new object[]{ new transposeIndex(transposeIndex3),256 },
			
			new object[]{ null,0 }, // B
			new object[]{ new transposeIndex(transposeIndex1),256 },
			new object[]{ new transposeIndex(transposeIndex2),256 },
			new object[]{ new transposeIndex(transposeIndex3),256 },
			
			new object[]{ null,0 }, // C
			new object[]{ new transposeIndex(transposeIndex1),256 },
			new object[]{ new transposeIndex(transposeIndex2),256 },
			new object[]{ new transposeIndex(transposeIndex3),256 },
			
			new object[]{ null,0 }, // D
			new object[]{ new transposeIndex(transposeIndex1),256 },
			new object[]{ new transposeIndex(transposeIndex2),256 },
			new object[]{ new transposeIndex(transposeIndex3),256 }
		};
		Architecte.logger.Info("ArenaLoad.GetMonde() lecture Voxel base");
		for (z= 0; z < cornerZones.Length;z++) 
		{
			if(File.Exists(filepath + cornerZones[z]))
			{
				zonesOccupees[cornerZones[z]] = true;
				byte[] zoneData = File.ReadAllBytes(filepath + cornerZones[z]);
				// Every zone is cut or zero-padded to MondeTexte.tailleZone, so all zones share
				// one size.
				Array.Resize(ref zoneData, MondeTexte.tailleZone);
				zoneDatas.Push(zoneData);
				zcount += (zoneDatas[zoneDatas.length - 1] as byte[]).Length;
				for(i = 0; i < num_of_players -1;i++)
				{
					zonesOccupees[zoneOccupation[i][z]] = true;
					Architecte.logger.Info ("ArenaLoad.GetMonde() zoneOccupees: j:" + i + " i:" + z + " zone:" + zoneOccupation[i][z]);
					// The same array object is pushed for each copy; the turn writes into
					// mondeData, not into this array, so the shared source is left as read.
					zoneDatas.Push(zoneData);
					zcount += (zoneDatas[zoneDatas.length - 1] as byte[]).Length;			

				}
			}
		}
		// Sized from the summed zone lengths; zcount is then reused as the write offset.
		mondeData = new byte[zcount];
		zcount = 0;
		for (z = 0; z < transposeVoxelOrder.Length; z ++) 
		{
			if(zonesOccupees[transposeVoxelOrder[z]])
			{
				byte[] zoneData = (byte[]) zoneDatas.Shift();
				zonesIndex[transposeVoxelOrder[z]] = zcount;
				for(i = 0; i < zoneData.Length;i++)
					mondeData[zcount+i] = zoneData[i];
				zcount += zoneData.Length;
				if(transpose[z][0] != null)
				{
					// Snapshot of every byte written so far. The turn reads from this snapshot and
					// writes into mondeData, so a cell moved earlier in the pass is never read
					// back as a source.
					byte[] original = new byte[zcount];
					for(k = 0; k < zcount; k++)
						original[k] = mondeData[k];
					// i and k walk the 256 by 256 cells of the zone as x and z.
					for(i = 0; i < 256; i++){
					int it = (int)transpose[z][1];
						for (k = 0; k < it; k++) {
							transposeIndex  trans = (transposeIndex)transpose [z][0];trans(transposeVoxelOrder[z],i, k,  mondeData, zonesIndex, original);
						}
					}
				}
			}
		}
		MondeTexte monde = new MondeTexte();
		monde.mondeData = mondeData;
		monde.zonesOccupees = zonesOccupees;
		monde.zonesIndex = zonesIndex;
		monde.arbresData = GetArbre();
		monde.arbresCompte = monde.arbresData.Length;
		monde.doodadsData = GetDoodads();
		// Doodads come as pairs of entries, so the count is half the array length.
		monde.doodadsCompte = monde.doodadsData.Length / 2;
		return monde;
	}

	override
	public int[] GetArbre()
	{
		Architecte.logger.Info ("ArenaLoad.GetArbre()");
		string filepath = Uri + "Monde_Arbre";
		int q = 0;
		transposeDoodad [] transposeDoodads =  {null,transposeDoodads1,transposeDoodads2,transposeDoodads3};
		if (File.Exists (filepath)) {
			byte[] file = File.ReadAllBytes (filepath);
			// One block of trees per player: a 12-byte file with 4 players gives 3 trees per block
			// and 12 entries.
			int[] trees = new int[file.Length / 4 * num_of_players];
			for (int r = 0; r < num_of_players; r ++) {
				for (int i = 0; i < file.Length; i += 4) {
					// Little-endian 32-bit index, so bytes 10 00 00 00 give 16.
					int index = file [i] + (file [i + 1] << 8) + (file [i + 2] << 16) + (file [i + 3] << 24);
					// Block r uses turn r, so block 0 keeps the file's positions; a turned index
					// goes through text and back through int.Parse.
					if (transposeDoodads [r] != null)
						trees [q] = int.Parse (transposeDoodads [r] (index));
					else
						trees [q] = index;
					q++;
				}
			}
			return trees;
		} else {
			return new int[0];
		}
	}
	
	override
	public string[] GetDoodads()
	{
		Architecte.logger.Info ("ArenaLoad.GetDoodads()");
		string[] doodadsDatas = base.GetDoodads ();
		transposeDoodad [] transposeDoodads =  {null,transposeDoodads1,transposeDoodads2,transposeDoodads3};
		int count = doodadsDatas.Length;
		string[] doodads = new string[count];
		// Expects an even-length array of pairs whose second entry is an integer index as text.
		// The first entry is kept, and only the index is turned by the local player's transform.
		for (int i = 0; i < count; i += 2) {
			doodads [i] = doodadsDatas [i];
			if (transposeDoodads [Reseau.player.index] != null)
				doodads [i + 1] = transposeDoodads [Reseau.player.index] (int.Parse (doodadsDatas [i + 1]));
			else
				doodads [i + 1] = doodadsDatas [i + 1];
		}
		return doodads;
	}

	override
	public void LoadObjetsDataEx()
	{ 
		Architecte.logger.Info ("ArenaLoad.LoadObjetsDataEx() Reseau.player.index " + Reseau.player.index);
		transposeObjet [] transposeObjets =  { null, transposeObjet1, transposeObjet2, transposeObjet3 };
		if (File.Exists(Uri + "Monde_Objets.json"))
		{
			UnityScript.Lang.Array layer = ObjetDynamiques.Chargement(Uri + "Monde_Objets.json", 2);
			Architecte.logger.Info ("LoadStrategy.LoadObjetsDataEx() layer.length: " + layer.length);
			for (int i = 0; i < layer.length; i++)
			{
				// Objects are rewritten only for non-zero player indices; for index 0 they keep
				// their positions from the file.
				if(transposeObjets [Reseau.player.index] != null)
				{
					GameObject o = ((Component) layer[i]).gameObject;
					// Takes a component of the loaded object's own type from its GameObject, and
					// then turns its index and dir through late-bound properties.
					Component c = o.GetComponent(layer[i].GetType());
					transposeObjets [Reseau.player.index] (c);
				}
			}
		} else {
			Architecte.logger.Warn ("ArenaLoad.LoadObjetsDataEx()");
		}
	}

	override
	public void GetBaliseHighests()
	{
		Architecte.logger.Info ("ArenaLoad.GetBaliseHighests() Reseau.player.index " + Reseau.player.index);
		Groupe groupe;
		transposeObjet [] transposeObjets =  { null, transposeObjet1, transposeObjet2, transposeObjet3 };
		// One marker per extra player: each is made at the first starting point and then moved
		// with transform i.
		for (int i = 1; i < num_of_players; i ++) {
			groupe = Groupe.Nouveau ("Custom","BaliseHighest");
			BaliseAI baliseHighest = BaliseAI.Nouveau (Architecte.startingPoints [0], 0, groupe.id, groupe.description, groupe.tag);
			if (transposeObjets [i] != null)
				transposeObjets [i] (baliseHighest);
		}
	}

	override
	public byte[] GetVoxelsDelta()
	{
		Architecte.logger.Info ("ArenaLoad.GetVoxelsDelta() Reseau.player.index " + Reseau.player.index);
		transposeVoxel [] transposeVoxels = {null, transposeVoxel1,transposeVoxel2,transposeVoxel3};
		// Layout read here: byte 0, then 8-byte records whose first four bytes are a big-endian
		// voxel index and whose last four bytes are copied unchanged.
		byte[] deltaVoxels = GetVoxelsDeltaV2 (Uri + "Monde_Voxels.json");
		// The clone already holds every byte, so for player index 0 or an empty delta the data
		// comes back unchanged.
		byte[] result = (byte[])deltaVoxels.Clone();
		if (deltaVoxels.Length > 0) {
			Architecte.logger.Info ("LoadStrategy.GetVoxelsDelta() deltaVoxels.length: " + deltaVoxels.Length);
			result [0] = deltaVoxels [0];
			if (transposeVoxels [Reseau.player.index] != null)
			{
				for (int i = 1; i < deltaVoxels.Length; i += 8) {
					// Bytes 00 01 00 02 decode to 65538.
					int index = (deltaVoxels [i] << 24) + (deltaVoxels [i + 1] << 16) + (deltaVoxels [i + 2] << 8) + deltaVoxels [i + 3];
					int index_ = transposeVoxels [Reseau.player.index] (index);
					result [i + 0] = (byte)((index_ & 0xff000000) >> 24);
					result [i + 1] = (byte)((index_ & 0x00ff0000) >> 16);
					result [i + 2] = (byte)((index_ & 0x0000ff00) >> 8);
					result [i + 3] = (byte)((index_ & 0x000000ff));
					result [i + 4] = deltaVoxels [i + 4];
					result [i + 5] = deltaVoxels [i + 5];
					result [i + 6] = deltaVoxels [i + 6];
					result [i + 7] = deltaVoxels [i + 7];
				}
			}
		}
		return result;
	}
	// transpose index
	override
	public void transposeIndex1(int zone, int x,int z, byte[] mondeData, int[] zonesIndex, byte[] original)
	{
					// Four bytes per cell, rows of 256, plus 2. With x=0 and z=0 the source is
					// base+2 and the target, cell (255,255), is base+262142: a half turn.
					int ti1 = zonesIndex[zone] + (x + z * 256) * 4 + 2;
					int ti2 = zonesIndex[zone] + ((255 - x) + (255 - z) * 256) * 4 + 2;
					swap_index(ti1,ti2, mondeData, original);
	}
	override
	public void transposeIndex2(int zone, int x,int z, byte[] mondeData, int[] zonesIndex, byte[] original)
	{
					int ti1 = zonesIndex[zone] + (x + z * 256) * 4 + 2;
					// Moves cell (x,z) to (z,255-x), a quarter turn.
					int ti2 = zonesIndex[zone] + (z + (255 - x) * 256) * 4 + 2;
					swap_index(ti1,ti2, mondeData, original);
	}
	override
	public void transposeIndex3(int zone, int x,int z, byte[] mondeData, int[] zonesIndex, byte[] original)
	{
					int ti1 = zonesIndex[zone] + (x + z * 256) * 4 + 2;
					// Moves cell (x,z) to (255-z,x), the opposite quarter turn.
					int ti2 = zonesIndex[zone] + ((255 - z) + x * 256) * 4 + 2;
					swap_index(ti1,ti2, mondeData, original);
	}

	// transpose dodads
	override
	public string transposeDoodads1 (int index)
	{
		// The same half turn as transposeIndex1, but on voxel positions: x and z are mirrored
		// within 0..1023 and y is kept.
		Vector3 p = Voxel.GetVecteur (index);
		Vector3 p_ = p;
		p_.x = 1023 - p.x;
		p_.z = 1023 - p.z;
		return Voxel.GetScalaire (p_).ToString ();
	}
	override
	public string transposeDoodads2 (int index)
	{
		Vector3 p = Voxel.GetVecteur (index);
		Vector3 p_ = p;
		// (x,z) becomes (z,1023-x), the same quarter turn as transposeIndex2.
		p_.x = p.z;
		p_.z = 1023 - p.x;
		return Voxel.GetScalaire (p_).ToString ();
	}
	override
	public string transposeDoodads3 (int index)
	{
		Vector3 p = Voxel.GetVecteur (index);
		Vector3 p_ = p;
		// (x,z) becomes (1023-z,x), matching transposeIndex3.
		p_.x = 1023 - p.z;
		p_.z = p.x;
		return Voxel.GetScalaire (p_).ToString ();
	}

	override
	public void swap_index(int i,int j,byte[] mondeData, byte[] original)
	{
		// Reads only from the snapshot, so writing a target that is also a later source does not
		// change what that source gives.
		mondeData [j] = original [i];
		mondeData [j+1] = original [i+1];
		mondeData [j+2] = original [i+2];
		mondeData [j+3] = original [i+3];
	}

	static int GetEntier (object obj, string nom)
	{
		// Reads a property by name at run time through the UnityScript and Boo runtimes and
		// unboxes it to int, so the object transforms work on any object that exposes index and
		// dir.
		return Boo.Lang.Runtime.RuntimeServices.UnboxInt32 (UnityScript.Lang.UnityRuntimeServices.GetProperty (obj, nom));
	}
	static void SetEntier (object obj, string nom, int valeur)
	{
		Boo.Lang.Runtime.RuntimeServices.SetProperty (obj, nom, valeur);
	}

	// transpose objects
	override
	public void transposeObjet1 (object obj)
	{
		// Moves the position like transposeVoxel1, then remaps dir: 0 and 1 swap, 2 and 3 swap,
		// and other values stay.
		Vector3 p = Voxel.GetVecteur (GetEntier (obj, "index"));
		Vector3 p_ = p;
		p_.x = 1023 - p.x;
		p_.z = 1023 - p.z;
		int index = Voxel.GetScalaire (p_);
		SetEntier (obj, "index", index);
		// The else-if chain applies only one remap; with separate ifs, a dir of 0 set to 1 would
		// match the next test and go back to 0.
		if (GetEntier (obj, "dir") == 0)
			SetEntier (obj, "dir", 1);
		else if (GetEntier (obj, "dir") == 1)
			SetEntier (obj, "dir", 0);
		else if (GetEntier (obj, "dir") == 2)
			SetEntier (obj, "dir", 3);
		else if (GetEntier (obj, "dir") == 3)
			SetEntier (obj, "dir", 2);
	}
	override
	public void transposeObjet2 (object obj)
	{
		Vector3 p = Voxel.GetVecteur (GetEntier (obj, "index"));
		Vector3 p_ = p;
		p_.x = p.z;
		p_.z = 1023 - p.x;
		int index = Voxel.GetScalaire (p_);
		SetEntier (obj, "index", index);
		// Facing map for the quarter turn: 0 to 2, 1 to 3, 2 to 1, 3 to 0.
		if (GetEntier (obj, "dir") == 0)
			SetEntier (obj, "dir", 2);
		else if (GetEntier (obj, "dir") == 1)
			SetEntier (obj, "dir", 3);
		else if (GetEntier (obj, "dir") == 2)
			SetEntier (obj, "dir", 1);
		else if (GetEntier (obj, "dir") == 3)
			SetEntier (obj, "dir", 0);
	}
	override
	public void transposeObjet3 (object obj)
	{
		Vector3 p = Voxel.GetVecteur (GetEntier (obj, "index"));
		Vector3 p_ = p;
		p_.x = 1023 - p.z;
		p_.z = p.x;
		int index = Voxel.GetScalaire (p_);
		SetEntier (obj, "index", index);
		// Facing map for the opposite quarter turn: 0 to 3, 1 to 2, 2 to 0, 3 to 1.
		if (GetEntier (obj, "dir") == 0)
			SetEntier (obj, "dir", 3);
		else if (GetEntier (obj, "dir") == 1)
			SetEntier (obj, "dir", 2);
		else if (GetEntier (obj, "dir") == 2)
			SetEntier (obj, "dir", 0);
		else if (GetEntier (obj, "dir") == 3)
			SetEntier (obj, "dir", 1);
	}

	// transpose voxels
	override
	public int transposeVoxel1 (int index)
	{
			// The same position maps as transposeDoodads1 to 3, but the index is returned as an
			// int for GetVoxelsDelta.
			Vector3 p = Voxel.GetVecteur (index);
			Vector3 p_ = p;
			p_.x = 1023 - p.x;
			p_.z = 1023 - p.z;
			return Voxel.GetScalaire (p_);
	}
	override
	public int transposeVoxel2 (int index)
	{
			Vector3 p = Voxel.GetVecteur (index);
			Vector3 p_ = p;
			p_.x = p.z;
			p_.z = 1023 - p.x;
			return Voxel.GetScalaire (p_);
	}
	override
	public int transposeVoxel3 (int index)
	{
			Vector3 p = Voxel.GetVecteur (index);
			Vector3 p_ = p;
			p_.x = 1023 - p.z;
			p_.z = p.x;
			return Voxel.GetScalaire (p_);
	}

}
