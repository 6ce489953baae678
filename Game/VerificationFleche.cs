using UnityEngine;

/// <summary>A PreFleche.onCheck: marks in the shooter's context whether the arrow reaches its target unit.</summary>
public class VerificationFleche
{
	ContexteAction contexte;

	public VerificationFleche(ContexteAction contexte)
	{
		this.contexte = contexte;
	}

	public bool Invoke(GameObject touche)
	{
		contexte.touche = contexte.cible != null && touche == contexte.cible.gameObject;
		return contexte.touche;
	}
}
