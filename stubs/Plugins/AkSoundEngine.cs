// Stand-in for the Wwise sound engine's AkSoundEngine (not rebuilt): plays nothing, keeps (and logs)
// what was posted: banks loaded, events posted with their emitter, RTPC values and switches per
// emitter (null emitter = global).
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
	public const int AK_DEFAULT_POOL_ID = -1;

	public static readonly List<string> banks = new List<string>();
	public static readonly List<KeyValuePair<string, GameObject>> events = new List<KeyValuePair<string, GameObject>>();
	public static readonly Dictionary<(string, GameObject), float> rtpc = new Dictionary<(string, GameObject), float>();
	public static readonly Dictionary<(string, GameObject), string> switches = new Dictionary<(string, GameObject), string>();

	public static void LoadBank(string name, int memPoolId, out uint bankId)
	{
		Debug.Log("AkSoundEngine.LoadBank " + name);
		if (!banks.Contains(name)) banks.Add(name);
		bankId = (uint)(banks.IndexOf(name) + 1);
	}

	/// <summary>Returns the playing id (the event's rank, from 1).</summary>
	public static uint PostEvent(string name, GameObject emitter)
	{
		Debug.Log("AkSoundEngine.PostEvent " + name + " on " + (emitter ? emitter.name : "nothing"));
		events.Add(new KeyValuePair<string, GameObject>(name, emitter));
		return (uint)events.Count;
	}

	public static void SetRTPCValue(string name, float value, GameObject emitter = null)
	{
		Debug.Log("AkSoundEngine.SetRTPCValue " + name + " " + value + (emitter ? " on " + emitter.name : ""));
		rtpc[(name, emitter)] = value;
	}

	public static void SetSwitch(string group, string state, GameObject emitter) { switches[(group, emitter)] = state; }
}
