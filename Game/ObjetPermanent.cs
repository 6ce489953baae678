using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ObjetPermanent : MonoBehaviour
{
/// <summary>
/// Holds every started instance until it is destroyed; one spawned this frame is absent until its
/// Start runs.
/// </summary>
[System.NonSerialized]
public static Array liste = new Array();
public string ressourcePath = "";
/// <summary>
/// Adds the component if the prefab lacks it and records the path on it.
/// </summary>
public static ObjetPermanent Renouveau(string ressourcePath, Vector3 pos, Quaternion rot)
{
	var mr = Resources.Load(ressourcePath);
	var m = (GameObject)Instantiate(mr,pos,rot);
	var mo = (ObjetPermanent)m.GetComponent(typeof(ObjetPermanent));
	if(!mo) mo = (ObjetPermanent)m.AddComponent(typeof(ObjetPermanent));
	mo.ressourcePath = ressourcePath;
	return mo?mo:(ObjetPermanent)m.AddComponent(typeof(ObjetPermanent));
}



public virtual void Start()
{
	liste.Add(this);
}




public virtual void OnDestroy()
{
	liste.Remove(this);
}

}
