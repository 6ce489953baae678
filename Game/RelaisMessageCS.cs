using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delivers RelaisData's queued messages once a frame: each goes to the registered object whose
/// instance id is its destinataire, its data copied into RelaisData.data (where the handlers read
/// it) for the length of the SendMessage call. Inscrire puts one of these on the registered
/// object; messages for an id that nobody registered are dropped.
/// </summary>
public class RelaisMessageCS : MonoBehaviour
{
	static readonly Dictionary<int, GameObject> inscrits = new Dictionary<int, GameObject>();

	public static void Inscrire(GameObject go)
	{
		inscrits[go.GetInstanceID()] = go;
		if (go.GetComponent<RelaisMessageCS>() == null) go.AddComponent<RelaisMessageCS>();
	}

	void Update()
	{
		// Messages that the handlers queue go out on the next frame.
		var messages = new List<RelaisData.Message>(RelaisData.messages);
		RelaisData.messages.Clear();
		foreach (RelaisData.Message m in messages)
		{
			GameObject go;
			if (!inscrits.TryGetValue(m.destinataire, out go) || go == null) continue;
			foreach (DictionaryEntry e in m.data) RelaisData.data[e.Key] = e.Value;
			go.SendMessage(m.message, SendMessageOptions.DontRequireReceiver);
			// Taken out again, so a later message without a key does not see this one's value.
			foreach (DictionaryEntry e in m.data) RelaisData.data.Remove(e.Key);
		}
	}
}
