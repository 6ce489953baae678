/*
 * Handler element that adds nothing to its base's message type and origin.
 */
using System;
using UnityEngine;

namespace StateChart
{
	[Serializable]
	public class ReactionHandler : HandlerGraphElement
	{
		 private void OnEnable()
		{
		}
	}
}
