using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityScript.Scripting;

/// <summary>
/// Named instructions: scripts run on game events, e.g. "Event_ClearMine" when a group's mine plan
/// is cleared. Info/Instructions.txt holds them: a line "@Nom", then the script's lines (the
/// MiniConsole's language) up to the next line starting with "@"; lines before the first one are
/// comments. An event with no instruction does nothing.
/// </summary>
public class Instructions : IEvaluationDomainProvider
{
	public static Dictionary<string, string> liste = new Dictionary<string, string>();
	static Instructions fournisseur = new Instructions();
	EvaluationDomain domaine = new EvaluationDomain();

	public static void Batire()
	{
		liste.Clear();
		string nom = null;
		foreach (string ligne in File.ReadAllLines("Info/Instructions.txt"))
			if (ligne.StartsWith("@")) liste[nom = ligne.Substring(1).Trim()] = string.Empty;
			else if (nom != null) liste[nom] += ligne + "\n";
	}

	/// <summary>Errors of the script are thrown to the caller.</summary>
	public static void Execute(string nom)
	{
		string script;
		if (liste.TryGetValue(nom, out script)) Evaluator.Eval(new EvaluationContext(fournisseur), script);
	}

	public EvaluationDomain GetEvaluationDomain() { return domaine; }

	public string[] GetImports() { return new string[] { "UnityEngine" }; }

	public Assembly[] GetAssemblyReferences() { return EvalAssemblyReferences.Value; }
}
