using UnityEngine;

/// <summary>
/// Drains the debris: while it exists (existe, turned off during cutscenes), it removes the
/// oldest debris pieces (Garnotte) beyond maximum, and forgets those already gone.
/// </summary>
public class Vidangeur : MonoBehaviour
{
	public static Vidangeur instance;
	public bool existe = true;
	public int maximum = 200;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (!existe) return;
		Classeur<GameObject> pieces = Garnotte.garnottes;
		for (int i = pieces.Count - 1; i >= 0; i--)
			if (!pieces[i]) pieces.RemoveAt(i);
		while (pieces.Count > maximum)
		{
			Architecte.RemoveComponent(pieces[0]);
			pieces.RemoveAt(0);
		}
	}
}
