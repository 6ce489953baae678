/*
 * Empty MonoBehaviour component; its only method, Main, does nothing.
 */
using UnityEngine;

[System.Serializable]
public class Monstre : MonoBehaviour
{
	
	public virtual void Main() {}
}
