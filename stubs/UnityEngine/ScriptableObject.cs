// Stand-in for UnityEngine.ScriptableObject (engine not rebuilt): a data object base.
namespace UnityEngine
{
	public class ScriptableObject : Object { }
}
