using System;
using System.Collections;
using System.Collections.Generic;

//AUCUNE DÉPENDANCE

/// <summary>
/// Classeur - Amélioration des tableaux C#
/// 
/// Mettons que l'on ait un tableau "monTableau" : C# permet de fixer sa taille au moment de la création, ce qui évite les opérations coûteuses de redimensionnement, mais "monTableau.Lenght" reste en lecture seule, donc si on veut ajouter un élement rien ne marche parce qu'il faut tout recréer...
/// 
/// Quelles sont les marges de manoeuvre ? Il ne faut pas réallouer la mémoire tout le temps... mais on ne veut pas perdre non plus les avantages en terme de performances.
/// La meilleur solution est de découpler :
///  - la mémoire du tableau, appellons la "Capacité"
///  - son contenu, appellons le "Count"
/// Ainsi, si la Captacité dépasse le Count dans une certaine proportion, il reste assez de place, même en cas d'ajout ou de retrait, pour ne pas avoir à réallouer la mémoire.
/// 
/// Ce qui impose que ce soit le tableau qui tienne la table d'allocation, et non qu'il se base directement sur la mémoire allouée par .NET (si tant est que cela soit possible même avec unsafe). En pratique il s'agit d'un tableau assez grand dans lequel on recopie son contenu.
/// 
/// </summary>

/// <summary>
/// Classeur est un tableau dynamique : sa taille n'est pas fixe. Vous achetez un classeur, vous mettez autant de feuilles que vous voulez dedans.
/// </summary>
[Serializable]
public class Classeur<T> : IEnumerable<T> {

  /// <summary>
  /// a est le tableau interne, où sont stockés les éléments du Classeur.
  /// </summary>
  protected T[] a;

  /// <summary>
  /// Count, Length and length all return the same field; count is the number of used slots, not the
  /// capacity of the internal array.
  /// </summary>
  public int Count { get { return count; } }
  public int Length { get { return count; } }

  //je dois avoir un problème
  public int length { get { return count; } }

  protected int count;

  /// <summary>
  /// Last reads a[count - 1], so an empty Classeur throws IndexOutOfRangeException here.
  /// </summary>
  public T Last { get { return a[count - 1]; } }

  public bool Empty { get { return count == 0; } }

  public Classeur() {
    Clear();
  }
  public Classeur(IEnumerable<T> list) {
    // A T[] passed in is adopted as the storage without copying, so later writes through either
    // reference are seen by both until a resize replaces the array.
    if (list is T[]) {
      a = list as T[];
      count = a.Length;
    } else {
      Clear();
      if (list != null) {
        foreach (T element in list) {
          Push(element);
        }
      }
    }
  }

  /****motricité de base****/

  public T this[int i] { get { return a[i]; } set { a[i] = value; } }

  /// <summary>
  /// Alloc sets count to the new size, so every slot, including default values, counts as content
  /// afterwards.
  /// </summary>
  public void Alloc(int size) {
    Array.Resize(ref a, size);
    count = size;
  }

  /// <summary>
  /// Retourne l'indice de l'élément ajouté
  /// </summary>
  public int Add(T x) {
    // Capacity doubles when full (10, 20, 40...), keeping the cost of repeated Add amortised
    // constant; the zero-length case grows to 1 so the shift never stays at zero.
    if (count >= a.Length) {
      Array.Resize(ref a, a.Length > 0 ? a.Length << 1 : 1); ;
    }
    a[count] = x;
    return count++;
  }

  /// <summary>
  /// Retourne le nouveau nombre d'éléments.
  /// </summary>
  public int Push(T x) {
    Add(x);
    return count;
  }

  /// <summary>
  /// Retourne l'élément le plus récemment ajouté.
  /// </summary>
  public T Pop() {
    // Pop on an empty Classeur decrements count to -1 and throws; the freed slot is reset to
    // default so the array does not keep the object alive.
    T r = a[--count];
    a[count] = default(T);
    return r;
  }

  /// <summary>
  /// Permute les éléments i et j
  /// </summary>
  public void Swap(int i, int j) {
    T t = a[i];
    a[i] = a[j];
    a[j] = t;
  }

  /// <summary>
  /// Insère x à la position i, en agrandissant le tableau interne si nécessaire
  /// </summary>
  public void Insert(int i, T x) {
    // Growth must happen before the shift, otherwise Array.Copy would write one past the end when
    // the array is full.
    if (count >= a.Length) {
      Array.Resize(ref a, a.Length > 0 ? a.Length << 1 : 1); ;
    }
    //Decalage
    if (i < count) {
      // Array.Copy handles overlapping source and destination, so shifting right by one inside the
      // same array keeps every element.
      Array.Copy(a, i, a, i + 1, count - i);
    }

    //Insertion
    a[i] = x;

    count++;
  }

  /// <summary>
  /// Retourne true si elle à trouvé x dans le tableau pour le supprimer
  /// </summary>
  public bool Remove(T x) {
    for (int i = 0; i < count; i++) {
      // Equals is called on the stored element, so a null entry of a reference type throws instead
      // of matching.
      if (a[i].Equals(x)) {
        RemoveAt(i);
        return true;
      }
    }
    return false;

  }
  /// <summary>
  /// Copie de suppression locale pour eviter de créer un tableau pour un seul mot.
  /// </summary>
  public void RemoveAt(int i) {
    // Out-of-range indexes are ignored silently rather than throwing.
    if (count < 1 || i < 0 || i >= count) {
      return;
    }

    --count;

    Array.Copy(a, i + 1, a, i, count - i);

    // Clearing the vacated last slot releases the reference held there.
    a[count] = default(T);


  }

  /// <summary>
  /// Supprime d'un seul coup un range d'éléments.
  /// </summary>
  public void RemoveRange(int i,int n) {
    // When n covers the whole content everything is cleared, whatever i is; otherwise i + n must
    // stay within count.
    if (count <= n) {
      Clear();
      return;
    }
    count -= n;

    Array.Copy(a, i + n, a, i, count - i);

    Array.Clear(a, count, n);
  }

  public void Clear() {
    count = 0;
    // Clear always allocates a fresh array of 10, so arrays shared through the array constructor
    // or ReadFrom are left untouched.
    a = new T[10];
  }

  /// <summary>
  /// Retourne un nouveau Classeur<T>()
  /// </summary>
  public Classeur<T> Clone() {
    // The array constructor adopts the cloned array, then count is restored because that
    // constructor set it to the full capacity.
    Classeur<T> copie = new Classeur<T>((T[])a.Clone());
    copie.count = count;
    return copie;
  }

  /// <summary>
  /// Récupère les données d'un autre
  /// </summary>
  public void ReadFrom(Classeur<T> other) {
    count = other.count;
    // The storage array is shared, not copied: until one side resizes, writes through either
    // Classeur affect both.
    a = other.a;
  }

  public void Sort() {
    Array.Sort(a,0,count);
  }

  /// <summary>
  /// Retourne un tableau sous forme de tableau
  /// </summary>
  public T[] ToBuiltin() {
    // Shrinks the internal array to exactly count, so the next Add has to resize again; the
    // returned array is the live storage.
    Array.Resize(ref a, count);
    return a;
  }

  /// <summary>
  /// Retourne un tableau sous forme de tableau
  /// </summary>
  public T[] ToBuiltin(Type someT) {
    return ToBuiltin();
  }

  /// <summary>
  /// Vous pouvez simplifier dans votre code : implicit operator -> Function myFunction(T[] a) vous permet d'appeler myFunction(monClasseur), il faut seulement un , dites "implicit".
  /// </summary>
  public static implicit operator T[] (Classeur<T> a) {
    // Every implicit conversion to T[] trims the capacity to count as a side effect.
    return a.ToBuiltin();
  }

  /// <summary>
  /// implicit : Function myFunction(Classeur monClasseur) sait convertir T[] a en Classeur monClasseur
  /// </summary>
  public static implicit operator Classeur<T>(T[] a) {
    return new Classeur<T>(a);
  }

  /****methodes avancées****/

  /// <summary>
  /// Retourne l'index auquel il se trouve, ou le points d'insertion négatif si non trouvé
  /// </summary>
  public int BinarySearch(T x) {
    // Only meaningful when the first count elements are sorted, as kept by Ajout or Sort.
    return Array.BinarySearch(a, 0, count, x);
  }

  public int Find(T x) {
    int r = BinarySearch(x);
    if (r >= 0 && r < count) {
      return r;
    }
    return -1;
  }

  public bool Contains(T x) {
    int r = BinarySearch(x);
    return (r >= 0 && r < count);
  }

  /// <summary>
  /// Ajoute l'élément à son indice correspondant pour garder un tableau classé. Si l'élément est déjà là, do nothing.
  /// </summary>
  public int Ajout(T x) {
    // Example: content {2, 5, 9}, Ajout(6) gets -3 from the search, ~(-3) = 2, and 6 is inserted
    // before 9; duplicates return -1.
    int i = BinarySearch(x);
    if (i < 0) {
      //la fonction retourne -1 - l'endroit où il devrait être, si il n'est pas trouvé
      i = ~i;
    }
    else {
      return -1;
      //déjà là, pas besoin de cloner.
    }
    Insert(i, x);
    return i;
  }

  /// <summary>
  /// Returns 0 on success, not the index that was removed.
  /// </summary>
  public int Retrait(T x) {
    int i = BinarySearch(x);
    if (i < 0) return -1; //l'item n'existe pas

    RemoveAt(i);
    return 0;

  }

  /// <summary>
  /// The argument is a count: removes the first i elements.
  /// </summary>
  public void Enlever(int i) {
    RemoveRange(0, i);
  }

  public T EnleverPlusProche(T x) {
    int i = BinarySearch(x);
    if (i < 0) i = ~i;
    // When x is greater than every element, or the Classeur is empty, default(T) is returned and
    // nothing is removed.
    if (i >= count) return default(T); //le tableau est vide
    T r = a[i];
    RemoveAt(i);
    return r;
  }

  public string AuRapport() {
    string chaine = string.Empty;
    if (count > 0) {
      chaine += a[0];
    }
    for (int i = 1; i < count; i++) {

      chaine += ", " + a[i];
    }
    return chaine;
  }

  public IEnumerator<T> GetEnumerator() {
    int i = 0;
    while (i < count) {
      yield return a[i];
      i++;
    }
    
  }

  IEnumerator IEnumerable.GetEnumerator() {
    // The non-generic enumerator also trims the internal array to count before enumerating it.
    Array.Resize(ref a, count);
    return a.GetEnumerator();
  }
}


/// <summary>
/// Cette classe possède les caractéristiques du MultiSet C++ : On peut y insérer plusieurs fois le même élément.
/// </summary>
public class MultiSet<T> : IEnumerable<T> {
  /// <summary>
  /// Maps each distinct element to the number of times it was added.
  /// </summary>
  Dictionary<T, int> k2n;

  public MultiSet() {
    k2n = new Dictionary<T, int>();
  }



  IEnumerator IEnumerable.GetEnumerator() {
    return k2n.Keys.GetEnumerator();
  }

  public int Count {
    // Counts distinct elements, not the total number of occurrences.
    get { return k2n.Count; }
  }

  /// <summary>
  /// Retourne le nombre de fois où cet élément est maintenant dans le MultiSet
  /// </summary>
  public int Add(T x) {
    int val;
    k2n.TryGetValue(x, out val);
    k2n[x] = ++val;
    return val;
  }

  /// <summary>
  /// Ajout de tous les éléments de l'autre MultiSet à celui-ci
  /// </summary>
  public int Add(MultiSet<T> other) {
    int compteur = 0;
    foreach (KeyValuePair<T,int> element in other.k2n) {
      int val;
      T clef = element.Key;
      k2n.TryGetValue(clef, out val);
      val += element.Value;
      k2n[clef] = val;
      // Sums the updated totals of the touched keys, counts already present here included.
      compteur += val;
    }
    return compteur;
  }

  public int Remove(T x) {
    int val;
    if (k2n.TryGetValue(x, out val) == false) {
      //l'élément n'était pas dans le MultiSet
      return -1;
    }
    --val;
    // The key is dropped as soon as its count reaches zero so Contains and Count stay in step.
    if (val <= 0) {
      //il n'y sera plus
      k2n.Remove(x);
      return 0;
    }
    //il y est encore
    k2n[x] = val;
    return val;
  }

  public bool Contains(T x) {
    return (k2n.ContainsKey(x));
  }

  public IEnumerator<T> GetEnumerator() {
    // Each distinct element is yielded once, whatever its count.
    foreach (T index in k2n.Keys) {
      yield return index;
    }
  }
}
