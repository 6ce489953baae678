/*
 * Base component for pluggable rule sets. Instantiate registers a strategy type with Neo,
 * OnTerminer removes the strategy's runtime type from Neo again, and Start logs it when loaded.
 * The virtual hooks give defaults that permit everything and know nothing, so a subclass only
 * overrides the hooks its rules change.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
[Serializable]
public class Strategy : MonoBehaviour 
{
	public static Strategy Instantiate(){
		return  Neo.AddStrategy(typeof(Strategy));
	}
	
	public virtual void Start()
	{
		Debug.Log("Strategie " + GetCategorie() + " : " + this.GetType() + " est loadee");
	}
	
	public static System.Type GetCategorie()
	{ 
		return typeof(Strategy); 
	}
	
	public virtual void OnTerminer()
	{
		// Removal goes by GetType(), so a subclass removes its own type, not Strategy.
		Neo.RemoveStrategy(this.GetType());
	}
	
	// Gameplay hooks (GameplayStrategy and its variants answer them).
	public virtual void OnCrystalFeed(CrystalSpawner crystal) {}
	public virtual void OnCrystalFeed() {}
	/// <summary>
	/// Crystals feed and every instruction, group and mode is accepted unless a subclass overrides
	/// these.
	/// </summary>
	public virtual bool DoesCrystalFeeds() { return true; }
	public virtual bool AcceptInstruction(Brixtron brixtron, string instruction) { return true; }
	public virtual bool AcceptGroupe(Brixtron brixtron, string instruction) { return true; }
	public virtual bool AcceptMode(Brixtron brixtron, string instruction) { return true; }
	
	// Enemy hooks (EnemyStrategy and its variants answer them): up to date, nothing known, nothing found.
	public virtual bool UpToDate(Brixtron qui) { return true; }
	public virtual void UpdatePosition(Brixtron qui) {}
	public virtual void OublisPosition(Brixtron qui) {}
	public virtual void Consulter(Brixtron qui) {}
	public virtual void ConsulterRelax(Brixtron qui) {}
	public virtual int GetCentrePlusProche(Brixtron qui) { return 0; }
	/// <summary>
	/// An empty array rather than null, so callers can loop over it.
	/// </summary>
	public virtual int[] GetCentreOrdonne(Brixtron qui) { return new int[0]; }
	public virtual int GetPosition(Brixtron qui) { return 0; }
	public virtual object GetCentreInteressant(Brixtron qui) { return null; }
	public virtual object GetCentreInteressant(Brixtron qui, UnityScript.Lang.Array array) { return null; }
	/// <summary>
	/// No index is rated or verified by default.
	/// </summary>
	public virtual bool Evaluer(int index, Brixtron qui) { return false; }
	public virtual bool Evaluer(int index, Brixtron qui, bool debut) { return false; }
	public virtual bool Verifier(int index) { return false; }
	public virtual void FlagStructure(int index) {}
	public virtual void FlagInconnu(int index) {}
	public virtual void Declarer(object quoi) {}
	public virtual void AddSpawnPoint(Vector3 ou) {}
	
}
