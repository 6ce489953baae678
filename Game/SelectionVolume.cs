/*
 * Lets the user resize an axis-aligned box with the mouse by clicking six sphere handles placed on
 * its faces. Each frame, a raycast finds the handle under the cursor; a left click moves that face
 * outward by 1, and a right click moves it inward. The corners are then clamped and the handles
 * repositioned. Faces must hold six objects, each with a SphereCollider.
 */
using System;
using UnityEngine;

[Serializable]
public class SelectionVolume : MonoBehaviour
{
	public Vector3 CoinSuperieur;
	public Vector3 CoinInferieur;
	private Vector3 Size;
	private Vector3 Center;
	/// <summary>
	/// x is the lowest and y the highest coordinate allowed on every axis.
	/// </summary>
	public Vector2 Limites;
	public GameObject[] Faces;
	
	public SelectionVolume()
	{
	}
	
	public virtual void Update()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = default(RaycastHit);
		GameObject go;
		// Faces order: 0 top (+y), 1 +z, 2 -z, 3 +x, 4 -x, 5 bottom (-y).
		if (Physics.Raycast(ray, out hit, 100.0f)) {
			go = hit.transform.gameObject;
			if ((go == Faces[0])) {
				if (Input.GetMouseButtonDown(0))
					CoinSuperieur.y = (CoinSuperieur.y + 1);
				if (Input.GetMouseButtonDown(1))
					CoinSuperieur.y = (CoinSuperieur.y - 1);
			} else {
				if ((go == Faces[1])) {
					if (Input.GetMouseButtonDown(0))
						CoinSuperieur.z = (CoinSuperieur.z + 1);
					if (Input.GetMouseButtonDown(1))
						CoinSuperieur.z = (CoinSuperieur.z - 1);
				} else {
					if ((go == Faces[2])) {
						if (Input.GetMouseButtonDown(0))
							CoinInferieur.z = (CoinInferieur.z - 1);
						if (Input.GetMouseButtonDown(1))
							CoinInferieur.z = (CoinInferieur.z + 1);
					} else {
						if ((go == Faces[3])) {
							if (Input.GetMouseButtonDown(0))
								CoinSuperieur.x = (CoinSuperieur.x + 1);
							if (Input.GetMouseButtonDown(1))
								CoinSuperieur.x = (CoinSuperieur.x - 1);
						} else {
							if ((go == Faces[4])) {
								if (Input.GetMouseButtonDown(0))
									CoinInferieur.x = (CoinInferieur.x - 1);
								if (Input.GetMouseButtonDown(1))
									CoinInferieur.x = (CoinInferieur.x + 1);
							} else {
								if ((go == Faces[5])) {
									if (Input.GetMouseButtonDown(0))
										CoinInferieur.y = (CoinInferieur.y - 1);
									if (Input.GetMouseButtonDown(1))
										CoinInferieur.y = (CoinInferieur.y + 1);
								}
							}
						}
					}
				}
			}
		}
		// The upper corner is clamped first, then the lower corner against it, so each axis stays
		// at least 1 unit thick inside Limites. With Limites (0,20), an upper y of 21 becomes 20.
		CoinSuperieur.x = Mathf.Clamp(CoinSuperieur.x, (CoinInferieur.x + 1), Limites.y);
		CoinSuperieur.y = Mathf.Clamp(CoinSuperieur.y, (CoinInferieur.y + 1), Limites.y);
		CoinSuperieur.z = Mathf.Clamp(CoinSuperieur.z, (CoinInferieur.z + 1), Limites.y);
		CoinInferieur.x = Mathf.Clamp(CoinInferieur.x, Limites.x, (CoinSuperieur.x - 1));
		CoinInferieur.y = Mathf.Clamp(CoinInferieur.y, Limites.x, (CoinSuperieur.y - 1));
		CoinInferieur.z = Mathf.Clamp(CoinInferieur.z, Limites.x, (CoinSuperieur.z - 1));
		Size = (CoinSuperieur - CoinInferieur);
		Center = ((CoinSuperieur + CoinInferieur) / 2);
		// The handle radius is half of the smaller of 4 and the thinnest dimension. For size
		// (10,3,6), D is 3 and the radius is 1.5, so handles don't overlap on thin boxes.
		float D = Mathf.Min(Size.x, Mathf.Min(Size.y, Size.z));
		Faces[0].transform.position = (Center + new Vector3(0, (Size.y / 2), 0));
		((SphereCollider)(Faces[0].transform.gameObject.GetComponent(typeof(SphereCollider)))).radius = Mathf.Min(4, D) / 2;
		Faces[1].transform.position = (Center + new Vector3(0, 0, (Size.z / 2)));
		((SphereCollider)(Faces[1].transform.gameObject.GetComponent(typeof(SphereCollider)))).radius = Mathf.Min(4, D) / 2;
		Faces[2].transform.position = (Center + new Vector3(0, 0, -Size.z / 2));
		((SphereCollider)(Faces[2].transform.gameObject.GetComponent(typeof(SphereCollider)))).radius = Mathf.Min(4, D) / 2;
		Faces[3].transform.position = (Center + new Vector3(Size.x / 2, 0, 0));
		((SphereCollider)(Faces[3].transform.gameObject.GetComponent(typeof(SphereCollider)))).radius = Mathf.Min(4, D) / 2;
		Faces[4].transform.position = (Center + new Vector3(-Size.x / 2, 0, 0));
		((SphereCollider)(Faces[4].transform.gameObject.GetComponent(typeof(SphereCollider)))).radius = Mathf.Min(4, D) / 2;
		Faces[5].transform.position = (Center + new Vector3(0, -Size.y / 2, 0));
		((SphereCollider)(Faces[5].transform.gameObject.GetComponent(typeof(SphereCollider)))).radius = Mathf.Min(4, D) / 2;
	}
	
	public virtual void OnDrawGizmos()
	{
		// Semi-transparent red outline of the current box, shown in the editor Scene view.
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawWireCube(Center, Size);
	}
	
	public virtual void Main()
	{
	}
}
