/*
 * Provides minimal publish/subscribe: SendTo pushes a Message to any MessageListener. Channel
 * dispatches messages by type to typed delegates, and MessageBank stores messages for later
 * replay.
 */
using System;
using System.Collections.Generic;

namespace Messaging
{

	public abstract class MessageListener
	{
		public abstract void HandleMessage(Message message);
	}
	
	public class Message
	{
		public void SendTo(MessageListener listener)
		{
			listener.HandleMessage(this);
		}
	}

	public class Channel : MessageListener
	{
		public delegate void Handler<T>(T t);


		private Dictionary<Type, List<Delegate> > handlers = new Dictionary<Type, List<Delegate>>();



		/// <summary>
		/// Collects handlers from the runtime type up the base-type chain, most derived first. It
		/// stops before Message unless the message is a plain Message. Copying the handlers into f
		/// first means the handler lists are not being iterated while handlers run.
		/// </summary>
		public override void HandleMessage(Message message)
		{
			Type t = message.GetType();
			List<Delegate> f = new List<Delegate>();
			do
			{
				if (handlers.ContainsKey(t)) f.AddRange(handlers[t]);
				t = t.BaseType;
			}while(t != null && t != typeof(Message));
			
			foreach(Delegate d in f) d.DynamicInvoke(message);

		}
		
		public void Register<MESSAGETYPE>( Handler<MESSAGETYPE> handler)
		{
			Type t = typeof(MESSAGETYPE);
			List<Delegate> l = null;
			if (!handlers.ContainsKey(t))
			{
				l = new List<Delegate>();
				handlers[t] = l;
			}
			else
			{
				l = handlers[t];
			}
			
			l.Add(handler);
		}
		
		public void Unregister(Delegate handler)
		{
			// List.Remove drops only the first matching entry in each message type's list.
			foreach (List<Delegate> l in handlers.Values) l.Remove(handler);
		}
		
		/// <summary>
		/// Drops every handler whose target is obj.
		/// </summary>
		public void Unregister(object obj)
		{
			foreach (List<Delegate> l in handlers.Values) l.RemoveAll(d => d.Target == obj);
		}
	}
	
	public class MessageBank : MessageListener
	{
		private List<Message> store = new List<Message>();

		public override void HandleMessage(Message message)
		{
			store.Add (message);
		}


		/// <summary>
		/// The store is never cleared, so each Poll replays every message received so far.
		/// </summary>
		public void Poll(Delegate function)
		{
			foreach(Message m in store)
			{
				function.DynamicInvoke(m);
			}
		}
	}



}
