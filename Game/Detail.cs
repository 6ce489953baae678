/*
 * Holds two byte values; only mousse has a setter.
 */
using UnityEngine;

[System.Serializable]
public class Detail
{
	public byte mousse;
	public byte craque;

	public virtual void SetMousse(byte valeur)
	{
		mousse = valeur;
	}
}
