/*
 * A BuildCreusePas variant, registered with Neo through Instantiate, that keeps all inherited
 * rules except PeutCouper, which always answers false.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class BuildCreusePasCoupePas : BuildCreusePas 
{
	public static new BuildCreusePasCoupePas Instantiate(){
		return (BuildCreusePasCoupePas) Neo.AddStrategy(typeof(BuildCreusePasCoupePas));
	}

	public override bool PeutCouper()
	{
		return false;
	}
}
