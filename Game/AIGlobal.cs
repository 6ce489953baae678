using System.Linq;
using UnityEngine;

/// <summary>
/// The players (joueur[0] the local player, joueur[1] the enemy side) and the unit factory. Units
/// are numbered (prenom) in order and named from the "Prenom" book, one name a phrase, or after
/// their class when the book has none.
/// </summary>
public class AIGlobal
{
	public static Joueur[] joueur = { new Joueur(), new Joueur() };
	static int dernierPrenom;

	public static Brixtron NouveauBrixtron(string classe, int type)
	{
		return NouveauBrixtron(classe, type, 0);
	}

	/// <summary>A unit of this class on the side given by type (1: enemy) at this cell; it starts on the next frame.</summary>
	public static Brixtron NouveauBrixtron(string classe, int type, int index)
	{
		Brixtron b = (Brixtron)new GameObject(classe).AddComponent(typeof(Brixtron));
		b.classe = classe;
		b.type = type;
		b.index = index;
		b.joueur = joueur[type == 1 ? 1 : 0];
		b.prenom = ++dernierPrenom;
		Livre livre;
		int noms = Livre.livres.TryGetValue("Prenom", out livre) ? livre.pages.Sum(p => p.phrases.Count) : 0;
		b.titNom = noms == 0 ? classe + " " + b.prenom : livre.pages.SelectMany(p => p.phrases).ElementAt((b.prenom - 1) % noms).entete;
		b.gameObject.name = b.titNom;
		// A worker starts in the waiting group (Attendre), the home the recall also sends it to.
		if (type != 1) Groupe.MettreAuNeutre(b);
		return b;
	}
}
