/*
 * Runs a submenu's life cycle as a state machine: closed, opening, opened, closing and re-opening,
 * with a "Want" state before each change. Open, close and re-open messages first move the machine
 * into a Want state. A Want state moves on to the matching animated state only on a DeltaTime
 * message whose guard returns true, so a request can wait until conditions allow. Opening and
 * Closing reach Opened or Closed the same way. Subclasses override the virtual guard and
 * entry/exit hooks; the base guards all return true and the hooks do nothing.
 */
using UnityEngine;

public class SubmenuState:StateChart.StateMachineComponent
{
	protected override FSM.State CreateFSM()
	{
		// The root has a single region, "Body", that holds every submenu state.
		var root=new FSM.State("root");
		var body=new FSM.State("Body");
		root.AddRegion(body);
		var initial=new FSM.State("Initial",body);
		var closed=new FSM.State("Closed",body);
		var opened=new FSM.State("Opened",body);
		var closing=new FSM.State("Closing",body);
		var opening=new FSM.State("Opening",body);
		var reOpening=new FSM.State("ReOpening",body);
		var wantClose=new FSM.State("WantClose",body);
		var wantOpen=new FSM.State("WantOpen",body);
		var wantReOpen=new FSM.State("WantReOpen",body);

		// These transitions fire only on a DeltaTime message and only when their guard returns
		// true. A false guard leaves the machine where it is until a later DeltaTime message.
		opening.TransitTo<DeltaTime>(opened,new FSM.GuardCode<DeltaTime>(Trans_Opening_Opened));
		closing.TransitTo<DeltaTime>(closed,new FSM.GuardCode<DeltaTime>(Trans_Closing_Closed));
		reOpening.TransitTo<DeltaTime>(opening,new FSM.GuardCode<DeltaTime>(Trans_ReOpening_Opening));
		wantOpen.TransitTo<DeltaTime>(opening,new FSM.GuardCode<DeltaTime>(Trans_WantOpen_Opening));
		wantClose.TransitTo<DeltaTime>(closing,new FSM.GuardCode<DeltaTime>(Trans_WantClose_Closing));
		wantReOpen.TransitTo<DeltaTime>(reOpening,new FSM.GuardCode<DeltaTime>(Trans_WantReOpen_ReOpening));

		opening.Entry(new FSM.EntryCode(Entry_Opening));
		closing.Entry(new FSM.EntryCode(Entry_Closing));
		reOpening.Entry(new FSM.EntryCode(Entry_ReOpening));
		opened.Entry(new FSM.EntryCode(Entry_Opened));
		opened.Exit(new FSM.ExitCode(Exit_Opened));
		closed.Entry(new FSM.EntryCode(Entry_Closed));

		// A request from a stable state goes to a Want state. A contrary request while waiting
		// cancels it: for example, WantClose followed by MessageOpen returns straight to Opened
		// without running Opening. During Opening or Closing, a contrary request switches the
		// animation direction at once.
		opened.TransitTo<MessageClose>(wantClose);
		opened.TransitTo<MessageReOpen>(wantReOpen);
		closed.TransitTo<MessageOpen>(wantOpen);
		initial.TransitTo<MessageOpen>(wantOpen);
		wantOpen.TransitTo<MessageClose>(closed);
		wantOpen.TransitTo<MessageReOpen>(wantReOpen);
		wantClose.TransitTo<MessageOpen>(opened);
		wantClose.TransitTo<MessageReOpen>(wantReOpen);
		wantReOpen.TransitTo<MessageOpen>(opened);
		wantReOpen.TransitTo<MessageClose>(wantClose);
		opening.TransitTo<MessageClose>(closing);
		opening.TransitTo<MessageReOpen>(reOpening);
		closing.TransitTo<MessageOpen>(opening);
		closing.TransitTo<MessageReOpen>(reOpening);
		reOpening.TransitTo<MessageClose>(closing);
		return root;
	}
	public virtual bool Trans_Opening_Opened (DeltaTime m)
	{
		return true;
	}
	public virtual bool Trans_Closing_Closed (DeltaTime m)
	{
		return true;
	}
	public virtual bool Trans_ReOpening_Opening (DeltaTime m)
	{
		return true;
	}
	public virtual bool Trans_WantOpen_Opening (DeltaTime m)
	{
		return true;
	}
	public virtual bool Trans_WantClose_Closing (DeltaTime m)
	{
		return true;
	}
	public virtual bool Trans_WantReOpen_ReOpening (DeltaTime m)
	{
		return true;
	}
	public virtual void Entry_Opening ()
	{
	}
	public virtual void Entry_Closing ()
	{
	}
	public virtual void Entry_ReOpening ()
	{
	}
	public virtual void Exit_ReOpening ()
	{
	}
	public virtual void Entry_Opened ()
	{
	}
	public virtual void Exit_Opened ()
	{
	}
	public virtual void Entry_Closed ()
	{
	}
	/// <summary>
	/// Every request goes through here to the running machine, so the message's type alone picks
	/// the transition.
	/// </summary>
	public void HandleMessage(Messaging.Message m)
	{
		StateRun.HandleMessage(m);
	}
	/// <summary>
	/// Empty marker types: the class itself is what selects a transition.
	/// </summary>
	public class MessageOpen:Messaging.Message
	{
	}
	public class MessageClose:Messaging.Message
	{
	}
	public class MessageReOpen:Messaging.Message
	{
	}
}
