/*
 * Forwards Unity's Start, Update, FixedUpdate, OnGUI and OnDestroy calls to the attached
 * ScriptMaison.
 */
using UnityEngine;

public class ScriptMaisonDriver : MonoBehaviour
{
	public ScriptMaison script;

	void Start()
	{
		script.Start();
	}

	void Update()
	{
		script.Update();
	}

	void FixedUpdate()
	{
		script.FixedUpdate();
	}

	void OnGUI()
	{
		script.OnGUI();
	}

	void OnDestroy()
	{
		script.OnDestroy();
	}
}
