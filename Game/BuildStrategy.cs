/*
 * Default build rules, registered with Neo through Instantiate and reporting BuildStrategy as
 * their category; digging, cutting and every permission index and type are always allowed.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class BuildStrategy : Strategy 
{
	public static new BuildStrategy Instantiate(){
		return (BuildStrategy) Neo.AddStrategy(typeof(BuildStrategy));
	}
	
	public static new System.Type GetCategorie()
	{ return typeof(BuildStrategy); }
	
	public virtual bool PeutCreuser(){
		return true;
	}
	
	public virtual bool GetPermission(int index,int type)
	{
		return true;
	}
	
	public virtual bool PeutCouper()
	{
		return true;
	}
}
