/*
 * Base for items attached to a state node, holding the message type they react to and the state
 * they belong to.
 */
using System;
using UnityEngine;

namespace StateChart
{
	[Serializable]
	public class HandlerGraphElement : ScriptableObject
	{
		[SerializeField] public string MessageType;
		[SerializeField] private StateGraphNode origin;
		public StateGraphNode Origin { get { return origin; } set { origin = value; } }

		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave;
		}
	}
}
