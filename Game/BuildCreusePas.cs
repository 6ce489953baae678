/*
 * Registers itself through Neo.AddStrategy, never allows digging, and refuses type 0 requests on
 * voxels whose block has nonzero terrain, zero croute and no ghost cube.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class BuildCreusePas : BuildStrategy 
{
	public static new BuildCreusePas Instantiate(){
		return (BuildCreusePas) Neo.AddStrategy(typeof(BuildCreusePas));
	}
	
	public override bool PeutCreuser(){
		return false;
	}
	
	public override bool GetPermission(int index,int type)
	{
		// Both table lookups read the same voxel's block type.
		if (Voxel.tableau[Architecte.GetVoxel(index).GetTypeBloc()].terrain!= 0 &&
			Voxel.tableau[Architecte.GetVoxel(index).GetTypeBloc()].croute == 0 &&
			type==0 &&
			Architecte.GetVoxel(index).cubeFantome == null
			) return false;
		return true;
	}

}
