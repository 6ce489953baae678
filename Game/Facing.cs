using UnityEngine;

/// <summary>
/// Turns its object to face the camera each frame (regardeLaCamera): its forward points at the main
/// camera. With gardeLeNord the object stays upright (world up), otherwise it takes the camera's up.
/// </summary>
public class Facing : MonoBehaviour
{
	public bool regardeLaCamera;
	public bool gardeLeNord;

	public virtual void LateUpdate()
	{
		Camera camera = Camera.main;
		if (!regardeLaCamera || !camera) return;
		Vector3 versCamera = camera.transform.position - transform.position;
		if (versCamera != Vector3.zero)
			transform.rotation = Quaternion.LookRotation(versCamera, gardeLeNord ? Vector3.up : camera.transform.up);
	}
}
