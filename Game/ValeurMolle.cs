/*
 * Animates values over time. Each ValeurMolle<T> or float ValeurMolle keeps a start, target,
 * current and default value. A Demenage call sets a new target and duration, and a timed move
 * registers with the single ValeurMolleUpdater, whose Update advances each registered entity every
 * frame and drops those that report inactive. A finished move calls its Done delegate, which
 * DemenageEnsuite uses to queue further moves, while Demenage clears that queue. The generic class
 * jumps to its target at the end; the float class blends through its Lerp function.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class ValeurMolleUpdater : MonoBehaviour
{
	public static ValeurMolleUpdater instance;
	/// <summary>
	/// Setting show fills liste with the current values of the float entities on the next Update,
	/// then show resets to false.
	/// </summary>
	public bool show = false;
	public float[] liste;

	/// <summary>
	/// Unity runs this constructor when it creates the component, so instance refers to the updater
	/// created most recently.
	/// </summary>
	public ValeurMolleUpdater()
	{
		instance = this;
	}

	// variables privées
	Tas<EntiteMolle> valeurs = new Tas<EntiteMolle>();

	public void Add(EntiteMolle v)
	{
		valeurs.Add(v);
	}

	void Update()
	{
		// An entity whose Update leaves it inactive is removed, so setting its public active field
		// to false also drops it on the next frame.
		foreach (Item<EntiteMolle> it in valeurs)
		{
			EntiteMolle v = it.Valeur;
			v.Update();
			if (!v.EstActive())
				valeurs.Remove(it);
		}
		if (show)
		{
			Show();
			show = false;
		}
	}

	void Show()
	{
		Classeur<float> nombres = new Classeur<float>();
		foreach (Item<EntiteMolle> v in valeurs)
		{
			// Only the float ValeurMolle is collected. Adding m stores its current value through
			// the implicit float conversion.
			if (v.Valeur is ValeurMolle m) nombres.Add(m);
		}
		liste = nombres.ToBuiltin();
	}
}

public interface EntiteMolle
{
	void Update();
	bool EstActive();
}

public class ValeurMolle<T> : EntiteMolle
{
	float tempsDebut, tempsActuel, duree; // en secondes
	T valeurDebut, valeurFin, valeurActuelle, valeurDefaut;
	int depth, maxDepth; // contrôle couche pour l'attente et l'annulation
	public delegate void FDone(ValeurMolle<T> v);
	FDone Done; // détecte une fin d'animation

	public bool active; // pour désactiver l'entité

	// variables statiques "globales"
	static ValeurMolleUpdater updater; // utilise l'updater global
	public static float _duree; // valeur par défaut de la durée (statique)

	public ValeurMolle([Optional]T x, float t = 0)
	{
		updater = ValeurMolleUpdater.instance;
		// A destroyed updater also reads as false here, so a new GameObject with a fresh updater
		// is created.
		if (!updater) updater = new GameObject("ValeurMolleUpdater").AddComponent<ValeurMolleUpdater>();

		// The instance starts idle with all four values equal to x. Nothing moves until a Demenage
		// call.
		valeurDebut = x;
		valeurFin = x;
		valeurActuelle = x;
		valeurDefaut = x;

		tempsDebut = Time.time;
		tempsActuel = Time.time;
		duree = t;

		active = false;

		Done = null;
		depth = 0;
		maxDepth = 100;
	}

	public bool EstActive()
	{
		return active;
	}

	public static void Duree(float t)
	{
		_duree = t;
	}

	public static void Demenage(IEnumerable liste, T x, float t = -1)
	{
		if (t < 0) t = _duree;
		// Each item is cast to ValeurMolle<T>, so an item of another type throws
		// InvalidCastException. A negative t, which is the default, means _duree is used.
		foreach (ValeurMolle<T> v in liste)
		{
			v.Demenage(x, t);
		}
	}

	public static void DemenageEnsuite(IEnumerable liste, T x, float t = -1)
	{
		if (t < 0) t = _duree;
		foreach (ValeurMolle<T> v in liste)
		{
			v.DemenageEnsuite(x, t);
		}
	}

	public static void DemenageAttend(IEnumerable liste, T x, float t = -1)
	{
		if (t < 0) t = _duree;
		foreach (ValeurMolle<T> v in liste)
		{
			v.DemenageAttend(x, t);
		}
	}

	// fonction centrale
	// rafraîchit (lance si besoin) l'animation en cours, sinon l'arrête
	public void Update()
	{
		if (!active) return;
		// A repeated call with the same Time.time returns early, so a timed move advances at most
		// once per frame; a zero-duration move always lands.
		if (duree > 0 && tempsActuel >= Time.time) return;

		tempsActuel = Time.time;
		float f = duree > 0 ? Mathf.Clamp((tempsActuel - tempsDebut) / duree, 0, 1) : 1;
		// The generic value does not blend. It keeps valeurDebut until the duration has fully
		// passed, then jumps to valeurFin; a 2 s move therefore shows its start value for the
		// whole 2 s.
		valeurActuelle = f < 1 ? valeurDebut : valeurFin;
		if (f >= 1)
		{
			active = false;
			// Done runs after active is cleared, so a move started from it sees an idle value and
			// begins at once.
			if (Done != null) Done(this);
		}
	}

	// assigner une animation
	public void Demenage(T x, float t)
	{
		tempsDebut = Time.time;
		// The new move starts from the current value, not the previous target, so an interrupted
		// move carries on from where it stopped.
		valeurDebut = valeurActuelle;
		valeurFin = x;
		duree = t;
		active = true;
		// Clearing Done discards any moves queued with DemenageEnsuite.
		Done = null;

		if (duree > 0)
		{
			updater.Add(this);
		}
		else
		{
			// A zero or negative duration finishes within this call: Update sets the target and
			// calls Done right away.
			Update();
		}
	}
	public void Demenage(T x)
	{
		Demenage(x, _duree);
	}
	/// <summary>
	/// If idle, x starts at once; otherwise the move is attached to Done and starts after the
	/// running one and the moves attached before it, in the order asked. depth counts attached
	/// moves, and from maxDepth (100) on requests are dropped with a warning.
	/// </summary>
	public void DemenageEnsuite(T x, float t)
	{
		if (!active)
		{
			Demenage(x, t);
		}
		else if (depth >= maxDepth)
		{
			Donnees.LogWarning("Too many animations: " + depth + " (maxDepth=" + maxDepth + ")");
		}
		else if (Done != null)
		{
			FDone vieuxDone = Done;
			depth++;
			Done = delegate(ValeurMolle<T> o)
			{
				// The earlier moves go first; this one is attached again behind them.
				vieuxDone(o);
				DemenageEnsuite(x, t);
			};
		}
		else
		{
			// First queued move: when the running move ends, x starts, and depth and Done are
			// cleared for the next queue.
			depth = 1;
			Done = delegate(ValeurMolle<T> o)
			{
				Demenage(x, t);
				depth = 0;
				Done = null;
			};
		}
	}
	public void DemenageEnsuite(T x)
	{
		DemenageEnsuite(x, _duree);
	}
	public void DemenageAttend(T x, float t)
	{
		// Drops queued moves but not the running one, so x starts after the current move, or at
		// once if the value is idle.
		depth = 0;
		Done = null;
		DemenageEnsuite(x, t);
	}
	public void DemenageAttend(T x)
	{
		DemenageAttend(x, _duree);
	}

	public void DemenageLibre(T x)
	{
		// throw null raises a NullReferenceException, so this starts a move only when none is
		// running.
		if (active) throw null;
		Demenage(x, _duree);
	}

	public void Retour(float t)
	{
		Demenage(valeurDefaut, t);
	}
	public void Retour()
	{
		Demenage(valeurDefaut);
	}
	public void RetourEnsuite(float t)
	{
		DemenageEnsuite(valeurDefaut, t);
	}
	public void RetourEnsuite()
	{
		DemenageEnsuite(valeurDefaut);
	}
	public void RetourAttend(float t)
	{
		DemenageAttend(valeurDefaut, t);
	}
	public void RetourAttend()
	{
		DemenageAttend(valeurDefaut);
	}

	// forcer la valeur (utilisée automatiquement en interne pendant l'animation)
	public T Get()
	{
		return valeurActuelle;
	}
	public void Set(T x)
	{
		valeurActuelle = x;
	}
	public void Reset()
	{
		Set(valeurDefaut);
	}

	// tout changer d'un coup !
	public T init
	{
		set { valeurDefaut = value; }
		get { return valeurDefaut; }
	}
	public T valeur
	{
		get { return valeurActuelle; }
		set { valeurActuelle = value; }
	}
	public T objectif
	{
		set { valeurFin = value; }
		get { return valeurFin; }
	}

	public static implicit operator T(ValeurMolle<T> v)
	{
		// A null instance converts to default(T).
		return v != null ? v.Get() : default(T);
	}

	public static implicit operator ValeurMolle<T>(T x)
	{
		// Assigning a plain T to a ValeurMolle<T> variable creates a new idle instance with x as
		// its default. The instance held before is left unchanged.
		return new ValeurMolle<T>(x);
	}
}



/// <summary>
/// Uses the same scheme as ValeurMolle&lt;T&gt;, but for floats: Update blends with Lerp, and each
/// move can bring its own curve.
/// </summary>
public class ValeurMolle : EntiteMolle
{
	float tempsDebut, tempsActuel, duree; // en secondes
	float valeurDebut, valeurFin, valeurActuelle, valeurDefaut;
	int depth, maxDepth; // contrôle couche pour l'attente et l'annulation
	public delegate float FLerp(float x, float y, float t);
	public FLerp Lerp; // fonction à passer (mais surtout le choix de la courbe)
	public delegate void FDone(ValeurMolle v);
	FDone Done; // détecte une fin d'animation

	public bool active; // pour désactiver l'entité

	// variables statiques "globales"
	static ValeurMolleUpdater updater; // utilise l'updater global
	public static float _duree; // valeur par défaut de la durée (statique)
	/// <summary>
	/// _Lerp stays null until a Methode call. Until then, moves keep each instance's own Lerp,
	/// which is Mathf.Lerp by default.
	/// </summary>
	public static FLerp _Lerp;

	public ValeurMolle(float x = 0, float t = 0, FLerp f = null)
	{
		updater = ValeurMolleUpdater.instance;
		if (!updater) updater = new GameObject("ValeurMolleUpdater").AddComponent<ValeurMolleUpdater>();

		valeurDebut = x;
		valeurFin = x;
		valeurActuelle = x;
		valeurDefaut = x;

		tempsDebut = Time.time;
		tempsActuel = Time.time;
		duree = t;
		Lerp = f != null ? f : new FLerp(Mathf.Lerp);

		active = false;
		Done = null;
		depth = 0;
		maxDepth = 100;
	}

	public bool EstActive()
	{
		return active;
	}

	// la méthode! - selon le type
	public static void Methode(FLerp f)
	{
		_Lerp = f;
	}

	public static void Methode(AnimationCurve c) // directement une courbe Unity.AnimationCurve
	{
		_Lerp = delegate(float x, float y, float t)
		{
			// The curve maps elapsed time to a fraction of the distance, and values above 1
			// overshoot. For example, going from 0 to 10 with Evaluate returning 1.2 gives 12.
			return x + (y - x) * c.Evaluate(t);
		};
	}

	public static void Methode(string s)
	{
		// The named curve is fetched through Donnees.StaticMessage, and the cast throws
		// InvalidCastException if the result is not an AnimationCurve.
		Methode((AnimationCurve)Donnees.StaticMessage("Courbes", "Get", s));
	}

	public static void Duree(float t)
	{
		_duree = t;
	}

	public static void Demenage(IEnumerable liste, float x, float t = -1, FLerp f = null)
	{
		if (f == null) f = _Lerp;
		if (t < 0) t = _duree;
		foreach (ValeurMolle v in liste)
		{
			v.Demenage(x, t, f);
		}
	}

	public static void DemenageEnsuite(IEnumerable liste, float x, float t = -1, FLerp f = null)
	{
		if (f == null) f = _Lerp;
		if (t < 0) t = _duree;
		foreach (ValeurMolle v in liste)
		{
			v.DemenageEnsuite(x, t, f);
		}
	}

	public static void DemenageAttend(IEnumerable liste, float x, float t = -1, FLerp f = null)
	{
		if (f == null) f = _Lerp;
		if (t < 0) t = _duree;
		foreach (ValeurMolle v in liste)
		{
			v.DemenageAttend(x, t, f);
		}
	}

	// fonction centrale
	// rafraîchit (lance si besoin) l'animation en cours, sinon l'arrête
	public void Update()
	{
		if (!active) return;
		if (duree > 0 && tempsActuel >= Time.time) return;

		tempsActuel = Time.time;
		// f is the elapsed fraction. A move from 0 to 10 over 2 s, checked 0.5 s in, gives f =
		// 0.25, and Mathf.Lerp turns that into 2.5.
		float f = duree > 0 ? Mathf.Clamp((tempsActuel - tempsDebut) / duree, 0, 1) : 1;
		valeurActuelle = Lerp(valeurDebut, valeurFin, f);
		if (f >= 1)
		{
			active = false;
			if (Done != null) Done(this);
		}
	}

	// assigner une animation
	public void Demenage(float x, float t, FLerp f)
	{
		tempsDebut = Time.time;
		valeurDebut = valeurActuelle;
		valeurFin = x;
		duree = t;
		// A null f keeps the instance's current curve, so a curve chosen earlier stays in force
		// for later moves.
		if (f != null) Lerp = f;
		active = true;
		Done = null;

		if (duree > 0)
		{
			updater.Add(this);
		}
		else
		{
			Update();
		}
	}
	public void Demenage(float x, float t)
	{
		Demenage(x, t, _Lerp);
	}
	public void Demenage(float x)
	{
		Demenage(x, _duree, _Lerp);
	}
	public void DemenageEnsuite(float x, float t, FLerp f)
	{
		if (!active)
		{
			Demenage(x, t, f);
		}
		else if (depth >= maxDepth)
		{
			Donnees.LogWarning("Too many animations: " + depth + " (maxDepth=" + maxDepth + ")");
		}
		else if (Done != null)
		{
			FDone vieuxDone = Done;
			depth++;
			Done = delegate(ValeurMolle o)
			{
				vieuxDone(o);
				// The older queued moves run first, then this one is queued again behind them,
				// which keeps the order in which moves were requested.
				DemenageEnsuite(x, t, f);
			};
		}
		else
		{
			depth = 1;
			Done = delegate(ValeurMolle o)
			{
				Demenage(x, t, f);
				depth = 0;
				Done = null;
			};
		}
	}
	public void DemenageEnsuite(float x, float t)
	{
		DemenageEnsuite(x, t, _Lerp);
	}
	public void DemenageEnsuite(float x)
	{
		DemenageEnsuite(x, _duree, _Lerp);
	}
	/// <summary>
	/// Drops the queue like the generic DemenageAttend, then queues x with curve f behind the
	/// running move.
	/// </summary>
	public void DemenageAttend(float x, float t, FLerp f)
	{
		depth = 0;
		Done = null;
		DemenageEnsuite(x, t, f);
	}
	public void DemenageAttend(float x, float t)
	{
		DemenageAttend(x, t, _Lerp);
	}
	public void DemenageAttend(float x)
	{
		DemenageAttend(x, _duree, _Lerp);
	}

	public void DemenageLibre(float x)
	{
		if (active) throw null;
		Demenage(x, _duree, _Lerp);
	}

	public void Retour(float t, FLerp f)
	{
		Demenage(valeurDefaut, t, f);
	}
	public void Retour(float t)
	{
		Demenage(valeurDefaut, t);
	}
	public void Retour()
	{
		Demenage(valeurDefaut);
	}
	public void RetourEnsuite(float t, FLerp f)
	{
		DemenageEnsuite(valeurDefaut, t, f);
	}
	public void RetourEnsuite(float t)
	{
		DemenageEnsuite(valeurDefaut, t);
	}
	public void RetourEnsuite()
	{
		DemenageEnsuite(valeurDefaut);
	}
	public void RetourAttend(float t, FLerp f)
	{
		DemenageAttend(valeurDefaut, t, f);
	}
	public void RetourAttend(float t)
	{
		DemenageAttend(valeurDefaut, t);
	}
	public void RetourAttend()
	{
		DemenageAttend(valeurDefaut);
	}

	#region Opérateurs
	// forcer la valeur (utilisée automatiquement en interne pendant l'animation)
	public float Get()
	{
		return valeurActuelle;
	}
	public void Set(float x)
	{
		valeurActuelle = x;
	}
	public void Reset()
	{
		Set(valeurDefaut);
	}

	// tout changer d'un coup !
	public float init
	{
		set { valeurDefaut = value; }
		get { return valeurDefaut; }
	}
	public float valeur
	{
		get { return valeurActuelle; }
		set { valeurActuelle = value; }
	}
	public float objectif
	{
		set { valeurFin = value; }
		get { return valeurFin; }
	}


	/// <summary>
	/// The arithmetic operators below all go through this conversion, so they work on the current
	/// value and return a plain float. A null operand counts as 0.
	/// </summary>
	public static implicit operator float(ValeurMolle v)
	{
		return v != null ? v.Get() : 0f;
	}

	public static implicit operator ValeurMolle(float x)
	{
		return new ValeurMolle(x);
	}

	/// <summary>
	/// An int goes through the float constructor, so ValeurMolle v = 3 starts idle at 3f.
	/// </summary>
	public static implicit operator ValeurMolle(int x)
	{
		return new ValeurMolle(x);
	}
	#endregion

	#region opérations mathématiques
	/// <summary>
	/// The result is a float, so v = v + 1 goes back through the implicit conversion. This replaces
	/// v with a new idle instance instead of animating it.
	/// </summary>
	public static float operator +(ValeurMolle x, float y)
	{
		return (float)x + y;
	}
	public static float operator +(float x, ValeurMolle y)
	{
		return x + (float)y;
	}
	public static float operator +(ValeurMolle x, ValeurMolle y)
	{
		return (float)x + (float)y;
	}
	public static float operator -(ValeurMolle x, float y)
	{
		return (float)x - y;
	}
	public static float operator -(float x, ValeurMolle y)
	{
		return x - (float)y;
	}
	public static float operator -(ValeurMolle x, ValeurMolle y)
	{
		return (float)x - (float)y;
	}
	public static float operator *(ValeurMolle x, float y)
	{
		return (float)x * y;
	}
	public static float operator *(float x, ValeurMolle y)
	{
		return x * (float)y;
	}
	public static float operator *(ValeurMolle x, ValeurMolle y)
	{
		return (float)x * (float)y;
	}
	public static float operator /(ValeurMolle x, float y)
	{
		return (float)x / y;
	}
	public static float operator /(float x, ValeurMolle y)
	{
		return x / (float)y;
	}
	/// <summary>
	/// A divisor whose current value is 0 follows float rules and gives infinity or NaN rather than
	/// throwing.
	/// </summary>
	public static float operator /(ValeurMolle x, ValeurMolle y)
	{
		return (float)x / (float)y;
	}
	#endregion
}
