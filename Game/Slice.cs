using UnityEngine;

/// <summary>
/// The slice view: while actif the world is looked at in cross-section, and the RTS camera keeps a
/// fixed 45° pitch at 15 to 35 units (CameraScript). It registers itself as Neo.slice.
/// </summary>
public class Slice : MonoBehaviour
{
	public bool actif;

	public virtual void Awake()
	{
		Neo.slice = this;
	}

	public virtual void OnDestroy()
	{
		if (Neo.slice == this) Neo.slice = null;
	}
}
