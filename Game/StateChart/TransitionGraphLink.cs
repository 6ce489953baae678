/*
 * Transition element linking its origin state to a Target state, with a Guarded flag.
 */
using System;
using UnityEngine;

namespace StateChart
{
	[Serializable]
	public class TransitionGraphLink : HandlerGraphElement
	{
		[SerializeField] public StateGraphNode Target;
        [SerializeField] public bool Guarded = false;

        private void OnEnable()
		{
			hideFlags = HideFlags.DontSave ;
		}
	}
}
