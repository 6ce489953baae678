using System;
using System.Globalization;
using UnityEngine;

public partial class Sequence
{
	public partial class Didascalie
	{
		/// <summary>
		/// "x,y,z" is a position relative to the script's origin (ORIGIN, kept in sequence.trans);
		/// "path,marker", two integers, is the position of that BALISE of the script.
		/// </summary>
		public static Vector3 GetVecteur(string s, Sequence sequence)
		{
			string[] c = s.Split(',');
			if (c.Length == 2)
				return GetBalise(s, sequence).pos;
			return new Vector3(Nombre(c[0]), Nombre(c[1]), Nombre(c[2])) + sequence.trans;
		}

		/// <summary>
		/// The BALISE named by "path,marker", or null when s names none (a position); throws when a
		/// named marker does not exist.
		/// </summary>
		public static BaliseCinematique GetBalise(string s, Sequence sequence)
		{
			string[] c = s.Split(',');
			if (c.Length != 2)
				return null;
			return sequence.balises[int.Parse(c[0])][int.Parse(c[1])];
		}

		static float Nombre(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}
	}
}
