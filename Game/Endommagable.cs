using System.Collections;

/// <summary>An object that takes "Dommage" messages (keys qte, origine, expediteur).</summary>
public interface Endommagable
{
	void Dommage(Hashtable donnees);
}
