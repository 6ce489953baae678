using UnityEngine;
using System.Collections.Generic;

/// <summary>
	/// C'est un générateur d'identifiants uniques qui permet d'index des données notamment.
	/// </summary>
	public class Index<T> {
		/// <summary>
		/// dico and a stay in step: dico[a[i]] == i for every stored entry.
		/// </summary>
		private Dictionary<T, int> dico;
		private Classeur<T> a;

		public Index() {
			dico = new Dictionary<T, int>();
			a = new Classeur<T>();
		}
		/// <summary>
		/// Permet de remplacer un t associé à un index, ou d'associer un t à un index s'il n'y a rien
		/// </summary>
		public T this[int i] {
			get {
				return a[i];
			}
			set {
				// Both the new value's old mapping and the one of the value previously at i are
				// dropped.
				dico.Remove(value);
				if (i < a.Count) dico.Remove(a[i]);
				a[i] = value;
				dico.Add(value, i);
			}
		}

		/// <summary>
		/// Permet de récupérer l'unique identifiant associé à un t quelconque.
		/// Si aucun n'existe, on en crée un nouveau.
		/// </summary>
		public int this[T t] {
			get {
				int i;
				if (dico.TryGetValue(t, out i)) {
					return i;
				} else {
					// Reading an unknown t allocates the next id, so this getter changes the
					// index.
					i = a.Count;
					dico.Add(t, i);
					a.Add(t);
					return i;
				}
			}
		}

		/// <summary>
		/// Retourne le T contenu dans l'index correspondant à t
		/// </summary>
		public T Match(T t) {
			int i;
			if (dico.TryGetValue(t, out i)) {
				try {
					return a[i];
				} catch (System.Exception e) {Donnees.LogWarning(e);}
			}
			return default(T);
		}

		/// <summary>
		/// Nombre de t stockés
		/// </summary>
		public int Count {
			get {
				return a.Count;
			}
		}

		/// <summary>
		/// Ids change after sorting; ids handed out before are no longer valid.
		/// </summary>
		public void Sort() {
			a.Sort();
			for (int i = 0; i < Count; i++) {
				dico[a[i]] = i;
			}
		}

		/// <summary>
		/// Ajoute une idée qui n'est pas présente, renvoie -1 sinon.
		/// </summary>
		public int Add(T t) {
			try {
				int i = a.Count;
				dico.Add(t, i);
				a.Add(t);
				return i;
			} catch (System.Exception) {
				return -1;
			}
		}

		/// <summary>
		/// Supprime une idée présente, renvoie -1 sinon
		/// </summary>
		public int Remove(T t) {
			try {
				int i = dico[t];
				dico.Remove(t);
				// Fills the hole with the last element to keep ids dense, so the last item's id
				// changes to i; when t was itself last there is nothing to move.
				T last = a.Pop();
				if (i < a.Count) { a[i] = last; dico[last] = i; }
				return i;
			} catch (System.Exception) {
				return -1;
			}
		}

		/// <summary>
		/// Supprime l'idée à l'index i et la renvoie
		/// </summary>
		public T RemoveAt(int i) {
			T t = a[i];
			dico.Remove(t);
			T last = a.Pop();
			if (i < a.Count) { a[i] = last; dico[last] = i; }
			return t;
		}

		/// <summary>
		/// Moves t to the last id; returns whether it was present before.
		/// </summary>
		public bool Update(T t) {
			int i = Remove(t);
			Add(t);
			return i >= 0;
		}

		public bool Contains(T t) {
			return dico.ContainsKey(t);
		}

		public T[] ToBuiltin() {
			return a.ToBuiltin();
		}
		public T[] ToBuiltin(System.Type someT) {
			return ToBuiltin();
		}

		/// <summary>
		/// After sealing, lookups by value and Add/Remove that use dico fail until UnSeal rebuilds
		/// it.
		/// </summary>
		public void Seal() {
			if (dico == null) {
				return;
			}
			a.ToBuiltin();
			dico = null;
		}

		public void UnSeal() {
			if (dico != null) {
				return;
			}
			dico = new Dictionary<T, int>();
			for (int i = 0; i < Count; i++) {
				dico.Add(a[i], i);
			}
		}
	}
