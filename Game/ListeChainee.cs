using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Immutable-style cons list; an empty list is a node whose reste is null, so the last node of
/// every list is a sentinel holding no value.
/// </summary>
public class ListeChainee<TValue> : IEnumerable, IEnumerable<TValue> {
	TValue tete;
	ListeChainee<TValue> reste;

	/// <summary>
	/// Crée une nouvelle liste chaînée vide.
	/// </summary>
	public ListeChainee() {
		reste = null;
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return ToBuiltin().GetEnumerator();
	}

	/// <summary>
	/// Crée une nouvelle liste chaînée en ajoutant à la tête l'élément spécifié.
	/// </summary>
	public ListeChainee<TValue> Augmented(TValue val) {
		// Shares this list as the tail; later Push or Pop on this node also alters the new list.
		return new ListeChainee<TValue>() {
			tete = val, 
			reste = this
		};
	}

	/// <summary>
	/// Pousse un élément, modifiant la liste existante.
	/// </summary>
	public void Push(TValue val) {
		// Copies the current head into a new node and rewrites this node in place, so references
		// to this list object see the pushed value.
		ListeChainee<TValue> nouv = Augmented(val);
		ListeChainee<TValue> temp = new ListeChainee<TValue>();
		temp.tete = this.tete;
		temp.reste = this.reste;
		nouv.reste = temp;
		tete = nouv.tete;
		reste = nouv.reste;
	}

	/// <summary>
	/// Retourne une nouvelle liste chaînée dans laquelle on a extrait l'élément de tête.
	/// </summary>
	/// <param name="val">L'élément de tête extrait</param>
	public ListeChainee<TValue> Reduced(out TValue val) {
		// On an empty list returns default and a null tail.
		val = this.tete;
		return this.reste;
	}

	/// <summary>
	/// Dépile un élément, modifiant la liste existante
	/// </summary>
	public TValue Pop() {
		TValue val;
		ListeChainee<TValue> reste = this.Reduced(out val);
		// Pop on an empty list dereferences a null reste and throws.
		this.tete = reste.tete;
		this.reste = reste.reste;
		return val;
	}

	/// <summary>
	/// Vide la liste.
	/// </summary>
	public void Clear() {
		this.tete = default(TValue);
		this.reste = null;
	}

	/// <summary>
	/// La liste est-elle vide?
	/// </summary>
	public bool Empty {
		get {return reste == null;}
	}

	/// <summary>
	/// L'élément de tête.
	/// </summary>
	public TValue Head {
		get {return tete;}
	}

	/// <summary>
	/// La sous-liste contenant tous les élément sauf celui de tête.
	/// </summary>
	public ListeChainee<TValue> Tail {
		get {return reste;}
	}

	/// <summary>
	/// Retourne un tableau contenant les mêmes éléments que cette liste, dans l'ordre d'ajout (la tête en dernier)
	/// </summary>
	public TValue[] ToBuiltin() {
		Classeur<TValue> objs = new Classeur<TValue>();
		// Stops at the sentinel, so its value is never included.
		for (ListeChainee<TValue> lc = this; lc.reste != null; lc = lc.reste) {
			objs.Add(lc.tete);
		}
		TValue[] builtin = new TValue[objs.Count];
		// Reverses the collected head-first order so the array ends with the head.
		for (int i = objs.Count, j = 0; i --> 0; j++) {
			builtin[j] = objs[i];
		}
		return builtin;
	}

	/// <summary>
	/// Retourne un énumérateur pour les élément de cette liste, dans l'ordre d'ajout (la tête en dernier)
	/// </summary>
	public IEnumerator<TValue> GetEnumerator() {
		return ((IEnumerable<TValue>)this.ToBuiltin()).GetEnumerator();
	}
}
