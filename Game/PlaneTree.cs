/*
 * Stores points, each with an object and a layer bit mask, in a binary tree split by axis-aligned
 * planes. Inserting turns the reached Leaf into a Branch over the old and new points, and each
 * Branch keeps its children's layer union so queries skip subtrees with no wanted layer. Removal
 * matches the object and its exact layers, then collapses the emptied branch.
 */
using System;
using UnityEngine;

public class PlaneTree {
	private Node root;

	/// <summary>
	/// A point lying on the plane belongs to both halves, and a box touching the plane intersects
	/// both.
	/// </summary>
	private abstract class Plane {
		public abstract bool FirstHalf(Vector3 p);
		public abstract bool SecondHalf(Vector3 p);
		public abstract bool IntersectsFirst(Box box);
		public abstract bool IntersectsSecond(Box box);
	}
		
	private class XPlane : Plane {
		float x;
		public XPlane(float x) {
			this.x = x;
		}
		public override bool FirstHalf(Vector3 p) {return p.x <= x;}
		public override bool SecondHalf(Vector3 p) {return p.x >= x;}
		public override bool IntersectsFirst(Box box) {return box.min.x <= x;}
		public override bool IntersectsSecond(Box box) {return box.max.x >= x;}
	}

	private class YPlane : Plane {
		float y;
		public YPlane(float y) {
			this.y = y;
		}
		public override bool FirstHalf(Vector3 p) {return p.y <= y;}
		public override bool SecondHalf(Vector3 p) {return p.y >= y;}
		public override bool IntersectsFirst(Box box) {return box.min.y <= y;}
		public override bool IntersectsSecond(Box box) {return box.max.y >= y;}
	}

	private class ZPlane : Plane {
		float z;
		public ZPlane(float z) {
			this.z = z;
		}
		public override bool FirstHalf(Vector3 p) {return p.z <= z;}
		public override bool SecondHalf(Vector3 p) {return p.z >= z;}
		public override bool IntersectsFirst(Box box) {return box.min.z <= z;}
		public override bool IntersectsSecond(Box box) {return box.max.z >= z;}
	}

	private struct Box {
		public Vector3 min;
		public Vector3 max;

		public Box(Vector3 min, Vector3 max) {
			this.min = min;
			this.max = max;
		}

		public bool Contains(Vector3 p) {
			return p.x >= min.x && p.x <= max.x 
				&& p.y >= min.y && p.y <= max.y
				&& p.z >= min.z && p.z <= max.z;
		}
	}

	private abstract class Node {
		/// <summary>
		/// For a Leaf, its own layers; for a Branch, the union of all layers below it, kept current
		/// by the Branch constructor, PlusPoint and MinusPoint.
		/// </summary>
		public IntMask layers;
		public abstract int GetPointsInsideBox(Box box, Classeur<Vector3> points, Classeur<object> objects, IntMask layers);
		public abstract int GetObjectsAtPoint(Vector3 point, Classeur<object> objects, IntMask layers);
		public abstract object GetObjectAtPoint(Vector3 point, IntMask layers);
	}

	private class Branch : Node {		
		public Plane plane;
		public Node a;
		public Node b;

		/// <summary>
		/// Splits on the axis where the two points are farthest apart, at their midpoint, with ties
		/// going to x then y. Example: a leaf at (0,0,0) and p at (4,1,0) differ by (4,1,0), giving
		/// an XPlane at 2; p.x is 4, past the plane, so the old leaf becomes a and the new one b.
		/// </summary>
		public Branch(Leaf leaf, Vector3 p, object o, IntMask layers) {
			var pmid = (leaf.p + p) / 2;
			var dist = leaf.p - p;
			dist = new Vector3(Mathf.Abs(dist.x), Mathf.Abs(dist.y), Mathf.Abs(dist.z));
			if (dist.x >= dist.y && dist.x >= dist.z) {
				plane = new XPlane(pmid.x);
			} else if (dist.y >= dist.z) {
				plane = new YPlane(pmid.y);
			} else {
				plane = new ZPlane(pmid.z);
			}
			if (plane.FirstHalf(p)) {
				a = new Leaf(p, o, layers);
				b = leaf;
			} else {
				a = leaf;
				b = new Leaf(p, o, layers);
			}
			layers.Add(leaf.layers);
			this.layers = layers;
		}

		/// <summary>
		/// Enters each side the box reaches whose layer union shares a bit with the query,
		/// appending to points and objects in step and returning how many were added.
		/// </summary>
		public override int GetPointsInsideBox (Box box, Classeur<Vector3> points, Classeur<object> objects, IntMask layers) {
			int n = 0;
			if (plane.IntersectsFirst(box) && layers.Intersects(a.layers)) {
				n += a.GetPointsInsideBox(box, points, objects, layers);
			}
			if (plane.IntersectsSecond(box) && layers.Intersects(b.layers)) {
				n += b.GetPointsInsideBox(box, points, objects, layers);
			}
			return n;
		}

		public override int GetObjectsAtPoint(Vector3 point, Classeur<object> objects, IntMask layers) {
			int n;
			if (plane.FirstHalf(point) && layers.Intersects(a.layers)) {
				n = a.GetObjectsAtPoint(point, objects, layers);
				// Points on the plane may have been stored on either side, so b is searched too.
				if (plane.SecondHalf(point)) {
					n += b.GetObjectsAtPoint(point, objects, layers);
				}
				return n;
			} else {
				// Also reached when a holds no wanted layer; a is then searched only if b found
				// nothing and the point lies on the plane.
				n = b.GetObjectsAtPoint(point, objects, layers);
				if (n == 0 && plane.SecondHalf(point)) {
					n += a.GetObjectsAtPoint(point, objects, layers);
				}
				return n;
			}
		}

		public override object GetObjectAtPoint(Vector3 point, IntMask layers) {
			object o = null;
			if (plane.FirstHalf(point) && layers.Intersects(a.layers)) {
				o = a.GetObjectAtPoint(point, layers);
				if (o == null && plane.SecondHalf(point)) {
					o = b.GetObjectAtPoint(point, layers);
				}
				return o;
			} else {
				o = b.GetObjectAtPoint(point, layers);
				if (o == null && plane.SecondHalf(point)) {
					o = a.GetObjectAtPoint(point, layers);
				}
				return o;
			}
		}
	}

	private class Leaf : Node {
		public Vector3 p;
		public object o;

		public Leaf(Vector3 p, object o, IntMask layers) {
			this.p = p;
			this.o = o;
			this.layers = layers;
		}

		public override int GetPointsInsideBox (Box box, Classeur<Vector3> points, Classeur<object> objects, IntMask layers) {
			if (box.Contains(p) && layers.Intersects(this.layers)) {
				points.Add (p);
				objects.Add(o);
				return 1;
			} else {
				return 0;
			}
		}

		public override int GetObjectsAtPoint(Vector3 point, Classeur<object> objects, IntMask layers) {
			// Unity's Vector3 == treats very close vectors as equal, so the query must coincide
			// with the stored point within that tolerance.
			if (p == point && layers.Intersects(this.layers)) {
				objects.Add(o);
				return 1;
			} else {
				return 0;
			}
		}

		public override object GetObjectAtPoint(Vector3 point, IntMask layers) {
			if (p == point && layers.Intersects(this.layers)) {
				return o;
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Unlayered points go to bit 0x1, while the unlayered queries pass -1, with all bits set,
	/// which matches any layer.
	/// </summary>
	public void AddPoint(Vector3 p, object o) {
		AddPoint (p, o, 0x1);
	}

	public void AddPoint(Vector3 p, object o, int layers) {
		if (root == null) {
			root = new Leaf(p, o, layers);
		} else {
			root = PlusPoint (root, p, o, layers);
		}
	}

	public void RemovePoint(Vector3 p, object o) {
		RemovePoint (p, o, 0x1);
	}

	public void RemovePoint(Vector3 p, object o, int layers) {
		try {
			// Any failed match in the tree surfaces as an exception before any child is replaced,
			// so it is logged here and the tree is left as it was.
			root = MinusPoint (root, p, o, layers);
		} catch (Exception) {
			Donnees.Log("Mauvais objet!");
		}
	}

	public int GetPointsInsideBox(Bounds bounds, Classeur<Vector3> points, Classeur<object> objects) {
		return GetPointsInsideBox (bounds, points, objects, -1);
	}

	public int GetPointsInsideBox(Bounds bounds, Classeur<Vector3> points, Classeur<object> objects, int layers) {
		if (root == null) {
			return 0;
		}
		return root.GetPointsInsideBox (new Box (bounds.min, bounds.max), points, objects, layers);
	}

	public int GetObjectsAtPoint(Vector3 point, Classeur<object> objects) {
		return GetObjectsAtPoint (point, objects, -1);
	}

	public int GetObjectsAtPoint(Vector3 point, Classeur<object> objects, int layers) {
		if (root == null) {
			return 0;
		}
		return root.GetObjectsAtPoint (point, objects, layers);
	}

	public object GetObjectAtPoint(Vector3 point) {
		return GetObjectAtPoint (point, -1);
	}

	public object GetObjectAtPoint(Vector3 point, int layers) {
		if (root == null) {
			return null;
		}
		return root.GetObjectAtPoint (point, layers);
	}

	/// <summary>
	/// Uses the same FirstHalf test as the queries, so a point on a plane goes to a, and adds the
	/// new layers to each branch on the path.
	/// </summary>
	private static Node PlusPoint(Node n, Vector3 p, object o, IntMask layers) {
		if (n is Leaf) {
			return new Branch (n as Leaf, p, o, layers);
		}
		var branch = n as Branch;
		if (branch.plane.FirstHalf(p)) {
			branch.a = PlusPoint(branch.a, p, o, layers);
		} else {
			branch.b = PlusPoint(branch.b, p, o, layers);
		}
		branch.layers.Add(layers);
		return n;
	}

	private static Node MinusPoint(Node n, Vector3 p, object o, IntMask layers) {
		if (n is Leaf) {
			var leaf = n as Leaf;
			// object != compares references, so the very instance must be given with exactly the
			// layers it was added with; p itself is not compared at a leaf.
			if (leaf.o != o || !leaf.layers.Matches(layers)) {
				throw null;
			} else {
				return null;
			}
		}
		var branch = n as Branch;
		// Tries first the side p would have been inserted on; if that throws, the other side is
		// tried, and a throw from both goes up to the parent's catch or RemovePoint.
		if (branch.plane.FirstHalf(p) && branch.layers.Contains(layers)) {
			try {
				branch.a = MinusPoint(branch.a, p, o, layers);
				if (branch.a == null) {
					return branch.b;
				}
			} catch (Exception) {
				branch.b = MinusPoint(branch.b, p, o, layers);
				if (branch.b == null) {
					return branch.a;
				}
			}
		} else {
			try {
				branch.b = MinusPoint(branch.b, p, o, layers);
				if (branch.b == null) {
					return branch.a;
				}
			} catch (Exception) {
				branch.a = MinusPoint(branch.a, p, o, layers);
				if (branch.a == null) {
					return branch.b;
				}
			}
		}
		// Recomputed from the children because the removed leaf may have held the only copy of
		// some layer bit.
		branch.layers = branch.a.layers;
		branch.layers.Add(branch.b.layers);
		return branch;
	}
}
