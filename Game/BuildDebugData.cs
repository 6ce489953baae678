/*
 * Holds one global BUILD_DEBUG flag, false unless other code sets it.
 */
using UnityEngine;

public class BuildDebugData : MonoBehaviour
{
    public static bool BUILD_DEBUG = false;
}
