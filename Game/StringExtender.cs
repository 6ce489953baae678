using System;

public static class StringExtender {
  /// <summary>
  /// Retourne true si la chaine contient au moins une des lettres de la liste
  /// </summary>
  public static bool ContainsLetters(this string texte, string liste) {
    //foreach équivalent à texte.ToCharArray()
    foreach (char lettre in texte) {
      // Returns false for an empty text; a null text or list throws.
      if (liste.IndexOf(lettre) >= 0) {
        return true;
      }
    }
    return false;
  }
}
