/*
 * Builds hierarchical state machines from State trees and runs them through nested StateRun
 * objects. Each State keeps an ordered list of handlers for each exact message type. A handler is
 * either a reaction that runs code or a transition that names a target state, and each is tagged
 * to run before or after the state's active children. A StateRun holds one active State and one
 * sub-run per initial state, so the run tree mirrors the active configuration, with parallel
 * regions as extra sub-runs. A message enters at the root run, is queued if another message is
 * still being handled, and travels down the tree until a handler returns a transition.
 */
using System;
using System.Collections.Generic;

using Messaging;
namespace FSM
{

	public delegate void EntryCode();
	public delegate void ExitCode();
	/// <summary>
	/// When a guard returns false, its transition lets the message pass on; a null guard makes the
	/// transition always fire.
	/// </summary>
	public delegate bool GuardCode<MESSAGETYPE>(MESSAGETYPE message) where MESSAGETYPE:Message;
	public delegate void ReactionCode<MESSAGETYPE>(MESSAGETYPE message) where MESSAGETYPE:Message; 



	public class State
	{

		/// <summary>
		/// AddSubState, AddInitialSubState and AddRegion set this. TraverseMessage compares a
		/// transition target's Parent with a run's State to decide which run performs the switch.
		/// </summary>
		public State Parent;

		public string Name { get; set; }
		
		/// <summary>
		/// Keyed by the message's exact runtime type. Each list keeps registration order, which is
		/// the order CallHandlers tries the handlers in.
		/// </summary>
		public Dictionary<Type, List<Handler>> HandlerMap = new Dictionary<Type, List<Handler>>();

		private EntryCode entry;
		private ExitCode exit;

		
		public State(string name)
		{
			this.Regions = null;
			this.Children = null;
			this.Name = name;
		}

		public State(string name, State parent) : this(name)
		{
			if(parent!=null)
			{
				parent.AddSubState(this);
			}
		}

		/// <summary>
		/// Transitions default to PreChildren, so a parent's transition takes the message before
		/// any active child sees it.
		/// </summary>
		public void TransitTo< MESSAGETYPE >(State target) where MESSAGETYPE:Message
		{
			TransitTo<MESSAGETYPE>(target, null, Handler.TimingType.PreChildren);
		}
		
		public void TransitTo< MESSAGETYPE>(State target, GuardCode<MESSAGETYPE> guard) where MESSAGETYPE:Message
		{
			TransitTo<MESSAGETYPE>(target, guard, Handler.TimingType.PreChildren);
		}
		
		public void TransitTo< MESSAGETYPE>(State target, Handler.TimingType timing) where MESSAGETYPE:Message
		{
			TransitTo<MESSAGETYPE>(target, null, timing);
		}

		public void TransitTo< MESSAGETYPE>(State target, GuardCode<MESSAGETYPE> guard, Handler.TimingType timing) where MESSAGETYPE:Message
		{
			List<Handler> l = GetHandlers(typeof(MESSAGETYPE));
			
			MessageTransition<MESSAGETYPE> trans = new MessageTransition<MESSAGETYPE>(target, guard, timing);
			
			l.Add(trans);
		}


		/// <summary>
		/// Reactions default to PostChildren, so they run after the children. They are skipped when
		/// a child passes a transition further up.
		/// </summary>
		public void React< MESSAGETYPE >(ReactionCode<MESSAGETYPE> reactioncode) where MESSAGETYPE:Message
		{
			React<MESSAGETYPE>(reactioncode, Handler.TimingType.PostChildren);
		}

		public void React< MESSAGETYPE >(ReactionCode<MESSAGETYPE> reactioncode, Handler.TimingType timing) where MESSAGETYPE:Message
		{
			List<Handler> l = GetHandlers(typeof(MESSAGETYPE));
			
			MessageReaction<MESSAGETYPE> react = new MessageReaction<MESSAGETYPE>(reactioncode, timing);
			
			l.Add(react);
		}
		
		/// <summary>
		/// Creates and stores the list on first use, so callers can always append to the returned
		/// list.
		/// </summary>
		private List<Handler> GetHandlers(Type t)
		{
			List<Handler> l;
			if(HandlerMap.ContainsKey(t)) l = HandlerMap[t];
			else
			{
				l = new List<Handler>();
				HandlerMap[t] = l;
			}
			return l;
		}
		
		
		public void Entry(EntryCode e)
		{
			// Delegates combine, so several entry actions run in the order they were added.
			entry += e;
		}
		
		public void Exit(ExitCode e)
		{
			exit += e;
		}
		
		//tree
		public List<State> Children{ get; private set; }

		public void AddSubState(State substate)
		{
			// Children stays null for leaf states, and InitialStates relies on that to skip them.
			if(Children == null)Children = new System.Collections.Generic.List<State>();
			Children.Add(substate);
			substate.Parent = this;
		}

		public void AddInitialSubState(State substate)
		{
			if(Children == null)Children = new System.Collections.Generic.List<State>();
			// InitialStates starts index 0, so this makes the substate the initial one; a later
			// call takes over as initial.
			Children.Insert(0, substate);
			substate.Parent = this;
		}

		public List<State> Regions{get; private set; }
		
		
		/// <summary>
		/// All regions are entered together, whereas only the first child is entered.
		/// </summary>
		public void AddRegion(State region)
		{
			if(Regions == null) Regions = new List<State>();
			Regions.Add(region);
			region.Parent = this;
		}

		public List<State> InitialStates
		{
			get
			{
				List<State> states = new List<State>();
				// Children is only non-null after an add, so index 0 exists. For example, children
				// A and B with regions R1 and R2 give [A, R1, R2].
				if(Children != null) states.Add(Children[0]);
				if(Regions != null) states.AddRange(Regions);
				return states;
			}
		}

		public bool IsSiblingOf(State s)
		{
			// Two root states, whose Parent is null, also count as siblings.
			return s.Parent == this.Parent;
		}

		public void CallEntry()
		{
			if(entry != null) entry();
		}
		
		public void CallExit()
		{
			if(exit != null) exit();
		}

	}
	public abstract class Handler
	{
		public enum TimingType{PreChildren,PostChildren};
		public TimingType Timing;
		
		public State Owner;
		public abstract Transition Handle(Message m);
	}

	public class MessageReaction< MESSAGETYPE > : Handler where MESSAGETYPE:Message
	{
		public ReactionCode<MESSAGETYPE> ReactionCode;
		
		public MessageReaction(ReactionCode<MESSAGETYPE> reactioncode, TimingType timing) : base()
		{
			ReactionCode = reactioncode;
			Timing = timing;
		}
		
		public override Transition Handle(Message m)
		{
			ReactionCode(m as MESSAGETYPE);

			return null;
		}
	}


	public abstract class Transition : Handler
	{
		public State Target;
	}

	public class MessageTransition< MESSAGETYPE > : Transition where MESSAGETYPE:Message
	{
		public GuardCode<MESSAGETYPE> Guard;
		
		public MessageTransition(State target, GuardCode<MESSAGETYPE> guard, TimingType timing) : base()
		{
			Target = target;
			Guard = guard;
			Timing = timing;
		}
		
		public override Transition Handle(Message m)
		{
			if(Guard == null || Guard(m as MESSAGETYPE)) return this;
			
			return null;
		}
	}
	
	public class StateValidator
	{
		public class Report
		{
			public enum Level{Warning, Error};
			
			public Level Lvl;
			public string Message;
		}
	}


	public class StateRun : MessageListener
	{
		/// <summary>
		/// Not readonly, because TraverseMessage repoints a sub-run at a new State when a
		/// transition targets one of this run's children.
		/// </summary>
		private State State;
		private readonly List<StateRun> subruns = new List<StateRun>();
		private readonly List<Message> messageBacklog = new List<Message>();
		private bool isHandlingMessage = false;

		public StateRun(State state)
		{
			State = state;
		}

		/// <summary>
		/// Entry runs top-down: this state's entry code runs first, then each initial substate
		/// starts recursively.
		/// </summary>
		public void Start()
		{
			State.CallEntry();
			
			foreach(var s in State.InitialStates)
			{
				var run = new StateRun(s);
				subruns.Add(run);
				run.Start();
			}
		}

		/// <summary>
		/// Exit runs bottom-up: sub-runs stop before this state's exit code runs.
		/// </summary>
		public void Stop()
		{
			foreach(var run in subruns)
			{
				run.Stop();
			}
			subruns.Clear();

			State.CallExit();
		}

		public override void HandleMessage(Message message)
		{
			if(isHandlingMessage)
			{
				// This message was sent while in the middle of handling another
				// message, this message can't be handled yet so save it until after
				// the current message has been handled.

				messageBacklog.Add(message);
				return;
			}

			isHandlingMessage = true;
			try
			{
				TraverseMessage(message);
				isHandlingMessage = false;

				// Count is read on each pass, so messages queued while the backlog is replayed are
				// also handled. The check at i == 100 throws after the 101st replayed message.
				for (int i = 0; i < messageBacklog.Count; i += 1)
				{
					isHandlingMessage = true;
					TraverseMessage(messageBacklog[i]);
					isHandlingMessage = false;

					if(i == 100) throw new Exception("StateRun Message backlog reached satefy limit, possible infinite loop detected.");
				}
			}
			finally
			{
				// Also when a handler or the safety limit throws, so the next message is handled
				// and the backlog left is not replayed.
				isHandlingMessage = false;
				messageBacklog.Clear();
			}
		}

		/// <summary>
		/// Returns a transition this run cannot apply itself, meaning one whose target is not a
		/// child of its State. HandleMessage ignores what the root returns.
		/// </summary>
		private Transition TraverseMessage(Message message)
		{
			Transition t = CallHandlers(message, Handler.TimingType.PreChildren);
			if(t != null) return t;

			foreach(var run in subruns)
			{
				t = run.TraverseMessage(message);
				if(t != null)
				{
					// Example: a run for P has a sub-run on A. A transition to B with B.Parent ==
					// P stops A (running its exits), points the sub-run at B and starts it. The
					// loop then goes on to the next sub-run and to the PostChildren handlers.
					if(t.Target.Parent == State)
					{
						run.Stop();
						run.State = t.Target;
						run.Start();
					}else
					{
						return t;
					}
				}
			}
			
			t = CallHandlers(message, Handler.TimingType.PostChildren);
			if(t != null) return t;
			
			return null;
		}

		public string DebugCurrentStateTree(string indent = "-")
		{
			string r = indent + State.Name + "\n";

			foreach(var run in subruns)
			{
				r += run.DebugCurrentStateTree(indent + "   ");
			}

			return r;
		}

		/// <summary>
		/// Only handlers for the exact runtime type are considered. The first handler of this
		/// timing that returns a transition wins, and the rest are not called.
		/// </summary>
		private Transition CallHandlers(Message message, Handler.TimingType timing)
		{
			if(State.HandlerMap.ContainsKey(message.GetType()))
			{
				var l = State.HandlerMap[message.GetType()];
				
				foreach(var h in l)
				{
					if(h.Timing == timing)
					{
						var t = h.Handle(message);
						if(t != null) return t;
					}
				}
			}
			
			return null;
		}
	}
}
