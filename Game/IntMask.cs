/// <summary>
/// Wraps an int as a bit set: Add and Subtract change bits in place, while Intersects, Contains and
/// Matches compare two masks.
/// </summary>
public struct IntMask {
	private int mask;

	public IntMask(int i) {
		mask = i;
	}

	public bool Empty {get{return mask == 0;}}

	public bool Intersects(IntMask other) {
		return (mask & other.mask) != 0;
	}

	public bool Contains(IntMask other) {
		// True when other has no bit set outside this mask.
		return (~mask & other.mask) == 0;
	}

	public bool Matches(IntMask other) {
		return mask == other.mask;
	}

	public void Add(IntMask other) {
		mask |= other.mask;
	}

	public void Subtract(IntMask other) {
		mask &= ~other.mask;
	}

	public static implicit operator IntMask(int i) {return new IntMask(i);}
	public static implicit operator int(IntMask i) {return i.mask;}
}
