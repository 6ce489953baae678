// Replacement of the small Boo.Lang and CompilerGenerated types the scripts name (Boo runtime not shipped).
using System;
using System.Collections;

namespace Boo.Lang
{
	// A Hashtable: a missing key reads as null.
	public class Hash : Hashtable { }

	// Marks a member as late-bound in UnityScript; nothing reads it.
	[AttributeUsage(AttributeTargets.All)]
	public class DuckTypedAttribute : Attribute { }

	// Only named to find this assembly.
	public abstract class AbstractGenerator { }
}

namespace CompilerGenerated
{
	// The UnityScript type of a function taking and returning nothing.
	public delegate void vf();
}
