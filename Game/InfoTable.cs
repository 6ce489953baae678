/*
 * A string-keyed table whose reads never fail. A missing entry yields an InfoDefault holding the
 * backing dictionary and key; it converts to zero-like values, or creates and stores a nested
 * table when it is indexed or converted to InfoTable.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// C'est un [object] plus sûr.
/// Vous pouvez écrire A["Qwerty"]["Asdf"]["Zxcv"] = "qwerty" en étant certain que votre programme ne plantera pas parce qu'il va mettre du temps à ajouter les étages intermédiaires.
/// </summary>
public class InfoTable {
  Dictionary<string, object> dico;

  public InfoTable() {
    dico = new Dictionary<string, object>();
  }

  public object this[string s] {
    get {
      object ret;
      // A key stored with a null value is treated the same as a missing key.
      if (dico.TryGetValue(s, out ret) && ret != null) {
        return ret;
      }
      // Nothing is written yet; dico changes only if the returned value is indexed or converted to
      // InfoTable.
      return new InfoDefault(dico, s);
    } set {
      dico[s] = value;
    }
  }

  private struct InfoDefault {
    private Dictionary<string, object> dico;
    private string s;

    public InfoDefault(Dictionary<string, Object> dico,string s) {
      this.dico = dico;
      this.s = s;
    }

    public object this[string t]{
      get {
        InfoTable sousTable = new InfoTable();
        // Add needs the key to still be absent; the sub-table is stored before the nested lookup,
        // so it stays in place.
        dico.Add(s, sousTable);
        return sousTable[t];
      }set {
        InfoTable sousTable = new InfoTable();
        dico.Add(s, sousTable);
        sousTable[t]=value;
      }
    }

    #region convertions

    public static implicit operator InfoTable(InfoDefault d) {
      InfoTable sousTable = new InfoTable();
      d.dico.Add(d.s, sousTable);
      return sousTable;
    }
    /// <summary>
    /// Conversions to bool, int, float and Vector3 return false, 0, 0 and zero without storing
    /// anything.
    /// </summary>
    public static implicit operator bool(InfoDefault d) {
      return false;
    }
    public static implicit operator int(InfoDefault d) {
      return 0;
    }
    public static implicit operator float(InfoDefault d) {
      return 0;
    }
    public static implicit operator UnityEngine.Vector3(InfoDefault d) {
      return UnityEngine.Vector3.zero;
    }
    /// <summary>
    /// Addition treats the missing entry as zero: missing + 2.5f gives 2.5f.
    /// </summary>
    public static float operator +(InfoDefault x,float y) {
      return y;
    }
    public static float operator +(float x, InfoDefault y) {
      return x;
    }
    public static InfoDefault operator +(InfoDefault x, InfoDefault y) {
      return x;
    }
    #endregion
  }
}
