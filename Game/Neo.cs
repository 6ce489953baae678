using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Debug = UnityEngine.Debug;

/// <summary>
/// The game's root component on "Jeu": mode flags, the game mode, the strategies (one per
/// category), delayed calls and erasures, messages to objects, and the profiling samples.
/// </summary>
public class Neo : MonoBehaviour
{
	public static Neo instance;
	public static bool modeMP, modeEditeur, modeDebug;
	public static string multiplayerIP = "127.0.0.1";
	public static GameMode gameMode;
	/// <summary>The slice view; it registers itself here.</summary>
	public static Slice slice;
	public static Bataille bataille = new Bataille();
	/// <summary>The object picked for close watching (debug traces).</summary>
	public static GameObject selection;
	/// <summary>Strategies by category: the type whose static GetCategorie answers first, from the
	/// strategy's own type up.</summary>
	public static Dictionary<Type, Strategy> strategies = new Dictionary<Type, Strategy>();
	public static Dictionary<string, Profilage> profilages = new Dictionary<string, Profilage>();
	static readonly List<KeyValuePair<float, Action>> relais = new List<KeyValuePair<float, Action>>();
	static readonly Stack<KeyValuePair<string, long>> echantillons = new Stack<KeyValuePair<string, long>>();

	/// <summary>"Survival", "Arena" or "Sandbox"; BootEngine writes the launch mode back here.</summary>
	public string modeDeJeu = "Sandbox";
	public Architecte architecte;
	public ProceduralCube proceduralCube;

	void Awake()
	{
		instance = this;
		// A game is solo until its boot connects (the flag, the slot and the changes still to send
		// would outlive a networked game).
		modeMP = false;
		Reseau.player = new Reseau.JoueurReseau();
		strategies.Clear();
		relais.Clear();
		architecte = GetComponent<Architecte>();
		proceduralCube = GetComponent<ProceduralCube>();
	}

	void Start()
	{
		// Runs after BootEngine.Start (added before Neo on "Jeu"), so the launch mode is known.
		gameMode = modeDeJeu == "Survival" ? SurvivalMode.Instantiate() : modeDeJeu == "Arena" ? ArenaMode.Instantiate() : GameMode.Instantiate();
	}

	void Update()
	{
		// Calls relayed while these run wait for a later frame.
		// Float sums put a time due on this frame a hair after it: 1e-4 s absorbs that.
		foreach (var r in relais.FindAll(r => r.Key <= Time.time + 1e-4f))
		{
			relais.Remove(r);
			r.Value();
		}
	}

	/// <summary>Calls fonction delai seconds from now, on the first frame it is due.</summary>
	public static void Relais(Action fonction, float delai)
	{
		relais.Add(new KeyValuePair<float, Action>(Time.time + delai, fonction));
	}

	public static void Relais(Delegate fonction, float delai)
	{
		Relais(new Action(() => fonction.DynamicInvoke()), delai);
	}

	/// <summary>Erases the object delai seconds from now.</summary>
	public static void Efface(UnityEngine.Object objet, float delai)
	{
		if (objet) Destroy(objet, delai);
	}

	/// <summary>Sends a message with its arguments to the object's components.</summary>
	public static void Message(object cible, string message, Hashtable arguments)
	{
		((Component)cible).SendMessage(message, arguments, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Broadcasts a signal to everything on Neo's object: the game mode and the strategies.</summary>
	public static void Signal(string message)
	{
		instance.BroadcastMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	public static new Coroutine StartCoroutine(IEnumerator routine)
	{
		return ((MonoBehaviour)instance).StartCoroutine(routine);
	}

	/// <summary>Files the object under Neo's child named dossier, made on first use.</summary>
	public static void ClasseMoi(string dossier, GameObject objet)
	{
		Transform t = instance.transform.Find(dossier);
		if (t == null)
		{
			t = new GameObject(dossier).transform;
			t.parent = instance.transform;
		}
		objet.transform.parent = t;
	}

	/// <summary>Takes a loose object under Neo.</summary>
	public static void PrendCetteMerde(GameObject objet)
	{
		objet.transform.parent = instance.transform;
	}

	public static GameObject GetSelected()
	{
		return selection;
	}

	/// <summary>The layers the main camera shows.</summary>
	public static int VisibleLayers()
	{
		return Camera.main.cullingMask;
	}

	static Type Categorie(Type type)
	{
		for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
		{
			MethodInfo m = t.GetMethod("GetCategorie", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) return (Type)m.Invoke(null, null);
		}
		return type;
	}

	/// <summary>Adds a strategy of that type on Neo's object, replacing the one of its category.</summary>
	public static Strategy AddStrategy(Type type)
	{
		Type categorie = Categorie(type);
		Debug.Log("AddStrategy " + type + " " + categorie);
		RemoveStrategy(categorie);
		Strategy strategy = (Strategy)instance.gameObject.AddComponent(type);
		strategies[categorie] = strategy;
		return strategy;
	}

	public static void AddStrategyIfMissing(Type type)
	{
		if (!strategies.ContainsKey(Categorie(type))) AddStrategy(type);
	}

	/// <summary>Removes the strategy of that type's category.</summary>
	public static void RemoveStrategy(Type type)
	{
		Type categorie = Categorie(type);
		Strategy strategy;
		if (!strategies.TryGetValue(categorie, out strategy)) return;
		strategies.Remove(categorie);
		Destroy(strategy);
	}

	static Strategy Get(Type categorie)
	{
		Strategy strategy;
		strategies.TryGetValue(categorie, out strategy);
		return strategy;
	}

	public static GameplayStrategy GetGameplayStrategy() { return Get(typeof(GameplayStrategy)) as GameplayStrategy; }

	public static RoundStrategy GetRoundStrategy() { return Get(typeof(RoundStrategy)) as RoundStrategy; }

	public static BuildStrategy GetBuildStrategy() { return Get(typeof(BuildStrategy)) as BuildStrategy; }

	public static void BeginSample(string nom)
	{
		echantillons.Push(new KeyValuePair<string, long>(nom, Stopwatch.GetTimestamp()));
	}

	/// <summary>Ends the last sample begun: one more call and its time (ms) for its name.</summary>
	public static void EndSample()
	{
		var e = echantillons.Pop();
		Profilage prof;
		if (!profilages.TryGetValue(e.Key, out prof)) profilages[e.Key] = prof = new Profilage { nom = e.Key };
		prof.appels++;
		prof.duree += (float)((Stopwatch.GetTimestamp() - e.Value) * 1000.0 / Stopwatch.Frequency);
	}

	/// <summary>The fighting going on: each blow exchanged adds a disturbance.</summary>
	public class Bataille
	{
		public int perturbations;
		public float derniere;

		public void ajouterPerturbation()
		{
			perturbations++;
			derniere = Time.time;
		}
	}
}
