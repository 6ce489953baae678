using UnityEngine;
using System;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class Strategy : MonoBehaviour 
{
	public static Strategy Instantiate(){
		return  Neo.AddStrategy(typeof(Strategy));
	}
	
	public virtual void Start()
	{
		// GetCategorie is static, so this always calls Strategy.GetCategorie, whatever the
		// subclass.
		Debug.Log("Strategie " + GetCategorie() + " : " + this.GetType() + " est loadee");
	}
	
	public static System.Type GetCategorie()
	{ 
		return typeof(Strategy); 
	}
	
	public virtual void OnTerminer()
	{
		// Unregisters by runtime type, so a subclass removes its own entry.
		Neo.RemoveStrategy(this.GetType());
	}
	
}
