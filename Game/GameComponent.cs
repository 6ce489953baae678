using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's scripted objects that have a life (vie) and take messages, such as the
/// points that attract fireflies. It is a world object, so a cell can name it as its obstacle, which
/// a unit's Briser hits ("Dommage") while it has a life.
/// </summary>
public class GameComponent : ObjetDynamique
{
	public int vie;

	/// <summary>Sends a message to this object's scripts; none need answer.</summary>
	public void Message(string nom, object valeur)
	{
		gameObject.SendMessage(nom, valeur, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Loses qte of its life and is removed when none is left.</summary>
	public virtual void Dommage(Hashtable donnees)
	{
		vie -= Convert.ToInt32(donnees["qte"]);
		if (vie <= 0) Architecte.RemoveComponent(gameObject);
	}
}
