/*
 * Declares a sealed class that has no fields or methods.
 */
using UnityEngine;

public sealed class IVec3 {
	
}
