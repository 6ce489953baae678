using UnityEngine;

/// <summary>
/// Removes its object after delai seconds: the temporary sound emitter ("SonTemp") that
/// SonEmbiants makes for an event played at a position.
/// </summary>
public class AutoDeleteCS : MonoBehaviour
{
	public float delai = 5f;

	void Start()
	{
		Destroy(gameObject, delai);
	}
}
