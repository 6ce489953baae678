using UnityEngine;

/// <summary>
/// Launch settings that the menu leaves for the game scene; the object survives the scene change.
/// </summary>
public class PersistentGameParameters : MonoBehaviour
{
	public string architecteMap;
	public string architectePartie;
	public string modeDeJeu;
	public bool multiplayer;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>The settings left by the menu, or null.</summary>
	public static PersistentGameParameters Find()
	{
		return (PersistentGameParameters)FindObjectOfType(typeof(PersistentGameParameters));
	}
}
