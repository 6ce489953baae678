/*
 * Performs RSA using key material written into the source. Start creates the provider and an empty
 * RSAParameters, so it has to run before InitPublic or InitPrivate; those parse colon-separated
 * hex through the nested BigInt, fill RSAKeyInfo and import it. Encrypt and Decrypt bypass the
 * provider: they read the arrays in RSAKeyInfo, call BigInteger.ModPow, and use Offline to convert
 * between text, bytes and hex. Decrypt needs InitPrivate, the only method that sets D.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Security.Cryptography;

public class Crypto
{
	/// <summary>
	/// Stays null until Start succeeds, so calling either Init method first throws a
	/// NullReferenceException at ImportParameters.
	/// </summary>
	private RSACryptoServiceProvider RSA;
	/// <summary>
	/// Kept after import because Encrypt and Decrypt read the exponent, modulus and D from here,
	/// not from the provider.
	/// </summary>
	private RSAParameters RSAKeyInfo;

	public Crypto () { }

	public void InitPublic () {
		// ParseBlock drops the colons, spaces and line breaks, which leaves one continuous hex
		// string.
		BigInt Modulus = BigInt.ParseBlock (@"
			00:c5:b3:17:9f:6d:b3:6e:05:b2:53:b9:c6:42:43:
			35:0b:cc:fd:93:14:24:c4:2d:44:cf:da:95:51:41:
			78:3d:d2:b4:bd:13:12:b3:f1:29:84:48:1a:44:2d:
			cd:46:e8:5a:f9:86:8a:53:c2:46:06:bf:7a:51:32:
			1c:4e:06:7a:a8:e8:02:81:b8:c0:e3:0a:a2:82:6b:
			20:a7:e9:74:6b:fa:5d:0d:40:74:71:6d:5e:4f:62:
			9e:06:30:71:e2:c4:9d:95:c3:b5:df:2a:a8:17:ae:
			56:46:bb:46:cc:66:e1:da:67:25:fd:f6:04:56:45:
			3f:7d:fe:99:28:13:5d:fb:a4:6d:1b:f3:2b:70:6e:
			06:cd:24:c4:05:8b:00:c6:a1:18:29:03:b9:cf:8c:
			50:33:fa:8d:c6:15:3c:8a:b8:a4:aa:a0:b7:82:1e:
			4b:24:97:ae:a4:3f:fe:17:34:f4:11:b3:18:ed:62:
			4f:4c:86:47:73:79:9d:ef:93:81:c6:97:57:8e:26:
			58:02:4d:e5:a5:68:39:14:96:16:96:0e:b5:40:91:
			ab:26:fe:fd:2c:32:59:cf:28:c8:ff:d3:32:15:99:
			e7:b6:16:4f:fc:74:30:e4:73:fc:27:38:78:49:20:
			e0:88:74:b8:5e:bb:25:57:af:49:3c:fd:c6:a3:d7:
			84:87
		");
		BigInt PublicExponent = BigInt.ParseHex ("25");
		RSAKeyInfo.Modulus = Modulus.ToByteArray ();
		RSAKeyInfo.Exponent = PublicExponent.ToByteArray ();
		RSA.ImportParameters (RSAKeyInfo);
	}

	public void InitPrivate () {
		BigInt p = BigInt.ParseBlock ("<RSA_PRIVATE_PRIME_P_HEX>");
		BigInt q = BigInt.ParseBlock ("<RSA_PRIVATE_PRIME_Q_HEX>");
		BigInt Modulus = BigInt.ParseBlock (@"
			00:c5:b3:17:9f:6d:b3:6e:05:b2:53:b9:c6:42:43:
			35:0b:cc:fd:93:14:24:c4:2d:44:cf:da:95:51:41:
			78:3d:d2:b4:bd:13:12:b3:f1:29:84:48:1a:44:2d:
			cd:46:e8:5a:f9:86:8a:53:c2:46:06:bf:7a:51:32:
			1c:4e:06:7a:a8:e8:02:81:b8:c0:e3:0a:a2:82:6b:
			20:a7:e9:74:6b:fa:5d:0d:40:74:71:6d:5e:4f:62:
			9e:06:30:71:e2:c4:9d:95:c3:b5:df:2a:a8:17:ae:
			56:46:bb:46:cc:66:e1:da:67:25:fd:f6:04:56:45:
			3f:7d:fe:99:28:13:5d:fb:a4:6d:1b:f3:2b:70:6e:
			06:cd:24:c4:05:8b:00:c6:a1:18:29:03:b9:cf:8c:
			50:33:fa:8d:c6:15:3c:8a:b8:a4:aa:a0:b7:82:1e:
			4b:24:97:ae:a4:3f:fe:17:34:f4:11:b3:18:ed:62:
			4f:4c:86:47:73:79:9d:ef:93:81:c6:97:57:8e:26:
			58:02:4d:e5:a5:68:39:14:96:16:96:0e:b5:40:91:
			ab:26:fe:fd:2c:32:59:cf:28:c8:ff:d3:32:15:99:
			e7:b6:16:4f:fc:74:30:e4:73:fc:27:38:78:49:20:
			e0:88:74:b8:5e:bb:25:57:af:49:3c:fd:c6:a3:d7:
			84:87
		");
		BigInt PublicExponent = BigInt.ParseHex ("25");
		BigInt PrivateExponent = BigInt.ParseBlock ("<RSA_PRIVATE_EXPONENT_HEX>");

		Debug.Log ("Public Key Modulus: " + Modulus);

		RSAKeyInfo.P = p.ToByteArray ();
		RSAKeyInfo.Q = q.ToByteArray ();
		RSAKeyInfo.Modulus = Modulus.ToByteArray ();
		RSAKeyInfo.Exponent = PublicExponent.ToByteArray ();
		RSAKeyInfo.D = PrivateExponent.ToByteArray ();
		RSA.ImportParameters (RSAKeyInfo);
	}

	/// <summary>
	/// Returns 0 on success; on failure it logs the exception and returns -1.
	/// </summary>
	public int Start () {
		try {
			RSA = new RSACryptoServiceProvider ();
			RSAKeyInfo = new RSAParameters ();
		}
		catch (Exception ex) {
			Debug.LogWarning (ex);
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Euclid's method, recursing on the remainder of the larger argument divided by the smaller:
	/// GCD(12, 8) finds 12 % 8 = 4, then 8 % 4 = 0, and returns 4. An argument of 0 returns 0.
	/// </summary>
	public BigInteger GCD (BigInteger A, BigInteger B) {
		if (A < B) {
			if (A == 0) {
				return 0;
			}
			else {
				BigInteger R = B % A;
				if (R == 0) {
					return A;
				}
				return GCD (A, R);
			}
		}
		else {
			if (B == 0) {
				return 0;
			}
			else {
				BigInteger R = A % B;
				if (R == 0) {
					return B;
				}
				return GCD (R, B);
			}	
		}
	}

	/// <summary>
	/// Builds the inverse of X modulo N by repeatedly multiplying X by a quotient large enough to
	/// pass N and then subtracting N, while Inverse collects the product of those quotients. For X
	/// = 3 and N = 7, quotient 3 gives X = 2 and Inverse 3, then quotient 4 gives X = 1 and Inverse
	/// 12 % 7 = 5, and 3 · 5 ≡ 1. A multiple of N returns 0.
	/// </summary>
	public BigInteger ModInverse (BigInteger X, BigInteger N) {
		BigInteger Inverse = 1;
		X %= N;
		if (X == 0) {
			return 0;
		}
		while (X != 1) {
			BigInteger Quotient = N / X + 1;
			if (GCD (Quotient * X, N) != 1) {
				Quotient -= 1;
			}
			Inverse = Quotient * Inverse % N;
			X = Quotient * X - N;
		}
		return Inverse;
	}


	/// <summary>
	/// Raises the message bytes to the public exponent modulo the modulus and returns the
	/// ToString(16) form, which Decrypt reads back.
	/// </summary>
	public string Encrypt (string s) {
		BigInteger e = new BigInteger (RSAKeyInfo.Exponent);
		BigInteger n = new BigInteger (RSAKeyInfo.Modulus);
		BigInteger M = new BigInteger (Offline.GetBytes (s));
		BigInteger C = BigInteger.ModPow (M, e, n);

		return C.ToString (16);
	}

	/// <summary>
	/// Reverses Encrypt: it turns the hex into bytes, runs ModPow with D, and turns the result's
	/// hex back into a string.
	/// </summary>
	public string Decrypt (string s) {
		BigInteger d = new BigInteger (RSAKeyInfo.D);
		BigInteger n = new BigInteger (RSAKeyInfo.Modulus);
		BigInteger C = new BigInteger (Offline.GetBytesFromHex (s));
		Debug.Log ("C = " + C.ToString (16));
		BigInteger M = BigInteger.ModPow (C, d, n);
		return Offline.GetString (Offline.GetBytesFromHex (M.ToString (16)));
	}

	private class BigInt
	{
		private byte[] bytes;

		public BigInt (byte[] bytes)
		{
			this.bytes = bytes;
		}

		private static int hex2i (char c) {
			return c >= '0' && c <= '9' ? c - '0' : c - 'A' + 10;
		}

		public static BigInt ParseHex (string s)
		{
			return new BigInt (Offline.GetBytesFromHex (s));
		}

		/// <summary>
		/// Uppercases the text and removes every non-hex character, so "0a:1b" reaches ParseHex as
		/// "0A1B".
		/// </summary>
		public static BigInt ParseBlock (string s)
		{
			s = s.ToUpper ();
			s = Regex.Replace (s, "[^0-9a-fA-F]", string.Empty);
			return ParseHex (s);
		}

		public byte[] ToByteArray () {
			return bytes;
		}

		public override string ToString ()
		{
			return Offline.GetHexString (bytes);
		}
	}

}
