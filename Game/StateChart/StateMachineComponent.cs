/*
 * Unity component that runs a state machine built by a subclass and forwards each frame, physics,
 * collision, trigger and drawing callback to it as a message object. Start builds the graph once
 * via CreateFSM and starts a run over it; before that, or when CreateFSM yields null,
 * HandleMessage drops every message.
 */
using Messaging;
using UnityEngine;

namespace StateChart
{
	public class StateMachineComponent : MonoBehaviour
	{
		public bool ShowCurrentStateTree = false;
		[StateGraph]
			public string CurrentStateTree;
		
		protected FSM.StateRun StateRun = null;
		private FSM.State graph = null;

		/// <summary>
		/// Subclasses override this; the base returns null, which makes Start log an error.
		/// </summary>
		protected virtual FSM.State CreateFSM()
		{
			Debug.Log("test");
			return null;
		}

		protected void Start()
		{
			if (graph == null) graph = CreateFSM() ;
			if (graph != null)
			{
                StateRun = new FSM.StateRun(graph);		
				StateRun.Start();
			}
			else
			{
				Debug.LogError("invalid state graph : CreateFSM must return a valid state graph");
			}
		}

		virtual public void HandleMessage(Message m)
		{
			if (StateRun != null)
			{
				StateRun.HandleMessage(m);
			}
		}

		protected void FixedUpdate()
		{
			HandleMessage(new FixedDeltaTime(Time.fixedDeltaTime));
		}

		protected void Update()
		{
			HandleMessage(new DeltaTime(Time.deltaTime));
		
		}

		protected void LateUpdate()
		{
			// LateUpdate runs in the same frame as Update, so it reuses the frame delta.
			HandleMessage(new LateDeltaTime(Time.deltaTime));
		}

		protected void OnCollisionEnter(Collision collision)
		{
			HandleMessage(new CollisionEnterMessage(collision));
		}

		protected void OnCollisionStay(Collision collision)
		{
			HandleMessage(new CollisionStayMessage(collision));
		}

		protected void OnCollisionExit(Collision collision)
		{
			HandleMessage(new CollisionExitMessage(collision));
		}


		protected void OnTriggerEnter(Collider c)
		{
			HandleMessage(new TriggerEnterMessage(c));
		}

		protected void OnTriggerStay(Collider c)
		{
			HandleMessage(new TriggerStayMessage(c));
		}

		protected void OnTriggerExit(Collider c)
		{
			HandleMessage(new TriggerExitMessage(c));
		}

		protected void OnGUI()
		{
			HandleMessage(new DrawGUI());
		}


		protected void OnDrawGizmos()
		{
			HandleMessage(new DrawGizmos());
		}
	        
	}
	public class StateGraphAttribute : PropertyAttribute
	{
		public StateGraphAttribute()
		{
			
		}
	}
}
