// Replacement of the UnityScript evaluator (UnityScript compiler not shipped): the text runs as JavaScript in Jint, with the provider's assemblies and imports exposed.
using System;
using System.Linq;
using System.Reflection;
using Jint;
using Jint.Runtime.Interop;

namespace UnityScript
{
	// Only named to find this assembly.
	public class UnityScriptCompiler { }
}

namespace UnityScript.Scripting
{
	public interface IEvaluationDomainProvider
	{
		EvaluationDomain GetEvaluationDomain();
		string[] GetImports();
		Assembly[] GetAssemblyReferences();
	}

	// Keeps one script engine, so variables set by one evaluation stay for the next.
	public class EvaluationDomain
	{
		internal Engine engine;
	}

	public class EvaluationContext
	{
		internal readonly IEvaluationDomainProvider provider;

		public EvaluationContext() { }

		public EvaluationContext(IEvaluationDomainProvider provider) { this.provider = provider; }
	}

	public static class Evaluator
	{
		// Types of the imported namespaces and of the global namespace are reachable by their short names.
		public static object Eval(EvaluationContext context, string code)
		{
			EvaluationDomain domain = context.provider?.GetEvaluationDomain() ?? new EvaluationDomain();
			if (domain.engine == null)
			{
				Assembly[] assemblies = context.provider?.GetAssemblyReferences()
					?? AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
				string[] imports = context.provider?.GetImports() ?? new string[0];
				Engine engine = new Engine(options => options.AllowClr(assemblies));
				foreach (Type type in assemblies.Distinct().SelectMany(a => a.GetExportedTypes()))
					if (!type.IsNested && !type.IsGenericTypeDefinition && (type.Namespace == null || imports.Contains(type.Namespace)))
						engine.SetValue(type.Name, TypeReference.CreateTypeReference(engine, type));
				domain.engine = engine;
			}
			return domain.engine.Evaluate(code).ToObject();
		}
	}
}
