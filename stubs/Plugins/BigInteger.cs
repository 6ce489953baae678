// Replacement for the Mono.Math-style global BigInteger (library not shipped): wraps System.Numerics.BigInteger.
using System;
using Num = System.Numerics.BigInteger;

public class BigInteger {

	private readonly Num value;

	private BigInteger (Num value) {
		this.value = value;
	}

	// Unsigned, big-endian (most significant byte first), as RSAParameters and hex strings are.
	public BigInteger (byte[] bytes) {
		value = new Num (bytes, true, true);
	}

	public static implicit operator BigInteger (int i) { return new BigInteger ((Num)i); }

	public static BigInteger ModPow (BigInteger b, BigInteger exp, BigInteger mod) {
		return new BigInteger (Num.ModPow (b.value, exp.value, mod.value));
	}

	public static BigInteger operator + (BigInteger a, BigInteger b) { return new BigInteger (a.value + b.value); }
	public static BigInteger operator - (BigInteger a, BigInteger b) { return new BigInteger (a.value - b.value); }
	public static BigInteger operator * (BigInteger a, BigInteger b) { return new BigInteger (a.value * b.value); }
	public static BigInteger operator / (BigInteger a, BigInteger b) { return new BigInteger (a.value / b.value); }
	public static BigInteger operator % (BigInteger a, BigInteger b) { return new BigInteger (a.value % b.value); }
	public static bool operator < (BigInteger a, BigInteger b) { return a.value < b.value; }
	public static bool operator > (BigInteger a, BigInteger b) { return a.value > b.value; }
	public static bool operator == (BigInteger a, BigInteger b) { return a.value == b.value; }
	public static bool operator != (BigInteger a, BigInteger b) { return a.value != b.value; }

	// Radix 16 only: uppercase, whole bytes (even length), no leading zero bytes ("00" for zero).
	public string ToString (int radix) {
		if (radix != 16) {
			throw new NotSupportedException ("radix " + radix);
		}
		return Convert.ToHexString (value.ToByteArray (true, true));
	}
}
