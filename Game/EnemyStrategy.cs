/*
 * Default enemy strategy that answers every query with nothing. It reports no position and no
 * centre, evaluates nothing, and tells relaxed monsters to wander where they stand. EnemySiege
 * derives from it and overrides these methods. The public virtual methods further down add to
 * Strategy's set.
 */
using UnityEngine;
using System;

using Newtonsoft.Json;

using Random = UnityEngine.Random;
using Array = UnityScript.Lang.Array;

[Serializable]
[JsonObject(MemberSerialization.OptIn)]
	public class EnemyStrategy : Strategy
{
	public EnemyStrategy() { /* NOP */ }

	public static EnemyStrategy Instantiate()
	{
		return  (EnemyStrategy)Neo.AddStrategy(typeof(EnemyStrategy));
	}

	public static Type GetCategorie() { return  typeof(EnemyStrategy); }

	/// <summary>
	/// Reports every Brixtron as up to date, since nothing is buffered.
	/// </summary>
	override public bool UpToDate(Brixtron qui) { return  true; }

	override public void UpdatePosition(Brixtron qui) { /* NOP */ }

	override public void OublisPosition(Brixtron qui) { /* NOP */ }

	override public void Consulter(Brixtron qui) { /* NOP */ }

	/// <summary>
	/// The same reply EnemySiege gives when no marker is nearby.
	/// </summary>
	override public void ConsulterRelax(Brixtron qui) { qui.concept["Reponse"] = new Array(new object[]{"Errer", qui.index}); }

	/// <summary>
	/// EnemySiege callers read 0 as "no centre".
	/// </summary>
	override public int GetCentrePlusProche(Brixtron qui) { return  0; }

	override public int[] GetCentreOrdonne(Brixtron qui) { return  new int[0]; }

	override public int GetPosition(Brixtron qui) { return  0; }

	override public object GetCentreInteressant(Brixtron qui) { return  null; }

	override public object GetCentreInteressant(Brixtron qui, Array array) { return  null; }

	override public bool Evaluer(int index, Brixtron qui) { return  false; }

	override public bool Evaluer(int index, Brixtron qui, bool debut) { return  false; }

	override public bool Verifier(int index) { return  false; }

	override public void FlagStructure(int index) { /* NOP */ }

	override public void FlagInconnu(int index) { /* NOP */ }

	override public void Declarer(object quoi) { /* NOP */ }

	override public void AddSpawnPoint(Vector3 ou) { /* NOP */ }

	// Hooks a siege strategy answers (EnemySiege); the null enemy does nothing and knows no one.
	public virtual void Update() { /* NOP */ }

	public virtual void OnRound() { /* NOP */ }

	public virtual void OnLevelReady() { /* NOP */ }

	public virtual void GetMonstres(int index, int rayon) { /* NOP */ }

	public virtual void OublisPosition(int qui) { /* NOP */ }

	public virtual void Consulter2(Brixtron qui) { /* NOP */ }

	/// <summary>
	/// Yields nothing and leaves reponse untouched, whereas EnemySiege replaces its contents.
	/// </summary>
	public virtual System.Collections.IEnumerator GetPlusProcheOmbre(object[] liste, Array reponse, bool lentement) { yield break; }

	public virtual int GetBrixtron(Brixtron qui) { return  0; }

	/// <summary>
	/// The marker is the siege's own EnemySiege.Marqueur, not the bit-set Marqueur.
	/// </summary>
	public virtual void FlagDefoncer(int index, EnemySiege.Marqueur marqueur) { /* NOP */ }

	public virtual void ObjetImportant_Spawn(ObjetImportant o) { /* NOP */ }
}
