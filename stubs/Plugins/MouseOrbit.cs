// Replacement for the Unity standard-assets camera script MouseOrbit (not copied; written from its callers in main.cs): orbits target at distance, turned by the mouse axes.
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	public Transform target;
	public float distance = 10;
	public float xSpeed = 250, ySpeed = 120, yMinLimit = -20, yMaxLimit = 80;
	float x, y;

	void Start()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x > 180 ? angles.x - 360 : angles.x;
	}

	void LateUpdate()
	{
		if (!target) return;
		x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
		y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
		y = Mathf.Clamp(y, yMinLimit, yMaxLimit);
		Quaternion rotation = Quaternion.Euler(y, x, 0);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0, 0, -distance) + target.position;
	}
}
