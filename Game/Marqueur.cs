using UnityEngine;

/// <summary>
/// Sert à garder trace d'un ensemble. Moins gourmand en mémoire qu'un set
/// </summary>
public class Marqueur {
	private int[] marque;

	public Marqueur (int max) {
		// One int per 32 values, rounded up: max 33 gives 2 words. Valid indices are 0 to max-1;
		// larger or negative ones go past the array.
		marque = new int[(max+31) >> 5];
	}

	/// <summary>
	/// Enlève tous les marque
	/// </summary>
	public void Clear() {
		System.Array.Clear (marque, 0, marque.Length);
	}

	/// <summary>
	/// Marque i comme présent
	/// </summary>
	public void Marquer(int i) {
		// i >> 5 picks the word and i & 31 the bit, e.g. i = 37 sets bit 5 of word 1.
		marque [i >> 5] |= 1 << (i & 0x1f);
	}

	/// <summary>
	/// Enlève le marquage de i
	/// </summary>
	public void Enlever(int i) {
		marque [i >> 5] &= ~(1 << (i & 0x1f));
	}

	/// <summary>
	/// Inverse le marquage de i
	/// </summary>
	public void Inverser(int i) {
		marque [i >> 5] ^= 1 << (i & 0x1f);
	}

	/// <summary>
	/// Marque i comme présent si val, sinon l'enlève.
	/// </summary>
	public void Modifier(int i, bool val) {
		if (val) {
			Marquer (i);
		} else {
			Enlever (i);
		}
	}

	public bool Present(int i) {
		return (marque [i >> 5] & (1 << (i&0x1f))) != 0;
	}

	public bool Libre(int i) {
		return (marque [i >> 5] & (1 << (i&0x1f))) == 0;
	}
}
