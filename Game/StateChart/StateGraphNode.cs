/*
 * Editable tree of states stored as Unity objects: each node keeps its parent, ordered children,
 * parallel regions and attached handlers, plus a local position and size for layout. The lists are
 * created on first access, and only the Add methods set the back-link, so adding to a list
 * directly leaves Parent unset. Geometry and transition lookups walk parent links up to the root,
 * then recurse down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StateChart
{
	[Serializable]
	public class StateGraphNode : ScriptableObject
	{
		[SerializeField] private StateGraphNode parent;

		public StateGraphNode Parent
		{
			get { return parent; }
			set
			{
				parent = value;
			}
		}

		[SerializeField] private List<StateGraphNode> children;
		public List<StateGraphNode> Children { get { return children ?? (children = new List<StateGraphNode>()); } set {children = value;} }

		[SerializeField] public Vector2 Position;
		[SerializeField] public Vector2 Size;

		[SerializeField]new public string Name { get { return base.name; } set { base.name = value; } }

		public Rect Rect
		{
			// A zero or negative size component falls back to the parent's size, so such a node
			// needs a parent; e.g. Size (0, 40) under a parent sized (120, 60) gives width 120,
			// height 40.
			get { return new Rect(Position.x, Position.y, Size.x>0?Size.x:Parent.Size.x, Size.y>0?Size.y:Parent.Size.y); }
			set { Position = new Vector2(value.xMin, value.yMin);
				Size.x = value.width;
				Size.y = value.height;
			}
		}

		public Vector2 GlobalPosition
		{
			get
			{
				if (Parent == null) return Position;
				return Parent.GlobalPosition + Position;
			}
		}

		public Rect GlobalRect
		{
			get
			{
				if (Parent == null) return Rect;
				var r = Rect;

				// Only the parent's global offset is added, since Position is already relative to
				// the parent.
				r.x += Parent.GlobalPosition.x;
				r.y += Parent.GlobalPosition.y;
				return r;
			}
		}
		
		[SerializeField] private List<HandlerGraphElement> handlers;

		public List<HandlerGraphElement> Handlers { get { return handlers ?? (handlers = new List<HandlerGraphElement>()); } }

		public void AddState(StateGraphNode state)
		{
			Children.Add(state);
			state.Parent = this;
		}

		[SerializeField] private List<StateGraphNode> regions;
		public List<StateGraphNode> Regions { get { return regions ?? (regions = new List<StateGraphNode>()); } }

		public void AddRegion(StateGraphNode region)
		{
			Regions.Add(region);
			region.Parent = this;
		}

		public List<StateGraphNode> AllRegions
		{
			get
			{ 
				var l = new List<StateGraphNode>();
				l.Add(this);
				l.AddRange(Regions);
				return l;
			}
		}

		public StateGraphNode InitialState
		{
			get
			{
				// The first child is the initial state; with no children there is none.
				if (Children.Count > 0)
				{
					return Children[0];
				}
				return null;
			}
		}

		public List<StateGraphNode> ParentChain
		{
			get
			{
				var l = new List<StateGraphNode>();

				var p = Parent;
				while (p != null)
				{
					l.Add(p);
					p = p.Parent;
				}
				return l;

			}
		}

		/// <summary>
		/// Walks up from a: true once a or one of its ancestors shares b's parent, false if b is a
		/// root, b is an ancestor of a, or a's chain ends first. E.g. a under X under P, b under P:
		/// X's parent equals P, so true.
		/// </summary>
		public static bool IsTransitionToSiblingValid(StateGraphNode a, StateGraphNode b)
		{
			if (b.Parent == null) return false;
			if (a.Parent == b) return false;
			if (a.Parent == b.Parent) return true;
			if (a.Parent == null) return false;
			return IsTransitionToSiblingValid(a.Parent, b);
		}
		
		private void OnEnable()
		{
			hideFlags = HideFlags.DontSave;
		}

		 StateGraphNode Root
		 {
			get
			{
				var r = this;
				while (r.Parent != null) r = r.Parent;
				return r;
			}
		}
		public List<TransitionGraphLink> FindAllGraphTransitions()
        {
	          var alltransitions = new List<TransitionGraphLink>();
            // Starting at the root finds every transition in the tree, whichever node is asked.
            Root.CollectAllTransitions(ref alltransitions);
	          return alltransitions;
	    }

        public void CollectAllTransitions(ref List<TransitionGraphLink> alltransitions)
        {
           
            foreach (var handlerGraphElement in Handlers)
            {
	            if (handlerGraphElement is TransitionGraphLink)
	            {
		           alltransitions.Add(handlerGraphElement as TransitionGraphLink);
	            }
            }
            foreach (var stateGraphNode in Children)
            {
                stateGraphNode.CollectAllTransitions(ref alltransitions);
            }
            foreach (var stateGraphNode in Regions)
            {
                stateGraphNode.CollectAllTransitions(ref alltransitions);
            }
        }

        public void AddHandler(HandlerGraphElement h)
        {
	          h.Origin = this;
	          Handlers.Add(h);
        }
    }
}
