/*
 * Renouveau instantiates a Resources asset at a given position and rotation, makes sure it carries
 * this component and records the path. Start and OnDestroy add each live component to the shared
 * static list and remove it again.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ObjetPermanent : MonoBehaviour
{
[System.NonSerialized]
public static Array liste = new Array();
public string ressourcePath = "";
public static ObjetPermanent Renouveau(string ressourcePath, Vector3 pos, Quaternion rot)
{
	var objet = (GameObject)Instantiate(Resources.Load(ressourcePath),pos,rot);
	var permanent = (ObjetPermanent)objet.GetComponent(typeof(ObjetPermanent));
	if(!permanent) permanent = (ObjetPermanent)objet.AddComponent(typeof(ObjetPermanent));
	permanent.ressourcePath = ressourcePath;
	return permanent?permanent:(ObjetPermanent)objet.AddComponent(typeof(ObjetPermanent));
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
