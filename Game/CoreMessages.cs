/*
 * Message types that the state machine component builds from Unity callbacks: three time messages
 * carry a frame or physics delta, collision and trigger messages carry the physics contact or
 * collider, and DrawGUI and DrawGizmos carry nothing.
 */
using Messaging;
using UnityEngine;

public abstract class TimeMessage : Message
{
	/// <summary>
	/// Seconds since the previous step, as passed in by the sender; only the subclass tells which
	/// update loop produced it.
	/// </summary>
	public float DeltaTime;
	protected TimeMessage(float deltaTime)
	{
		DeltaTime = deltaTime;
	}
}

public class   FixedDeltaTime : TimeMessage
{
	public FixedDeltaTime(float deltaTime) : base(deltaTime) {}
}

public class DeltaTime    : TimeMessage
{ 
	public DeltaTime(float deltaTime) : base(deltaTime) {}
}

public class LateDeltaTime: TimeMessage
{
	public LateDeltaTime(float deltaTime) : base(deltaTime) {}
}



public abstract class CollisionMessage : Message
{
	public Collision Collision;
	protected CollisionMessage(Collision c)
	{
		Collision = c;
	}
}

public class CollisionEnterMessage : CollisionMessage
{
	public CollisionEnterMessage(Collision c) : base(c) {}
}

public class CollisionStayMessage : CollisionMessage
{
	public CollisionStayMessage(Collision c) : base(c) {}
}

public class CollisionExitMessage  : CollisionMessage
{
	public CollisionExitMessage(Collision c) : base(c) {}
}



public abstract class TriggerMessage : Message
{
	public Collider Collider;
	protected TriggerMessage(Collider c)
	{
		Collider = c;
	}
}

public class TriggerEnterMessage : TriggerMessage
{
	public TriggerEnterMessage(Collider c) : base(c) {}
}

public class TriggerStayMessage : TriggerMessage
{
	public TriggerStayMessage(Collider c) : base(c) {}
}

public class TriggerExitMessage  : TriggerMessage
{
	public TriggerExitMessage(Collider c) : base(c) {}
}


/// <summary>
/// Empty messages: the type alone signals a GUI or gizmo drawing pass.
/// </summary>
public class DrawGUI              : Message {}
public class DrawGizmos              : Message {}
