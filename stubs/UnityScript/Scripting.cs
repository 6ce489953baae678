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

	// UnityScript's integer literals are ints: a whole number handed where any object (or a list
	// of objects) is taken arrives as an int, not as JavaScript's double.
	class Entiers : DefaultTypeConverter
	{
		public Entiers(Engine engine) : base(engine) { }

		static object Entier(object v)
		{
			if (v is double d && d == Math.Floor(d) && Math.Abs(d) <= int.MaxValue) return (int)d;
			return v is object[] a ? Array.ConvertAll(a, Entier) : v;
		}

		// A type's name stands for the type (System.Type), as in UnityScript: GetComponent(MeshFilter)
		// (the engine's coercion to string, which would pick GetComponent(string), is off).
		static object Valeur(object v, Type type)
		{
			if (type == typeof(Type) && v is Delegate f && f.Target is TypeReference r) return r.ReferenceType;
			// An array literal handed where any object or an Array is taken is UnityScript's Array, as in UnityScript.
			if ((type == typeof(object) || type == typeof(UnityScript.Lang.Array)) && v is object[] a) return new UnityScript.Lang.Array((object[])Entier(a));
			return type == typeof(object) || type == typeof(object[]) ? Entier(v) : v;
		}

		public override object Convert(object value, Type type, IFormatProvider formatProvider)
		{
			return base.Convert(Valeur(value, type), type, formatProvider);
		}

		public override bool TryConvert(object value, Type type, IFormatProvider formatProvider, out object converted)
		{
			return base.TryConvert(Valeur(value, type), type, formatProvider, out converted);
		}
	}

	public static class Evaluator
	{
		// Types of the imported namespaces and of the global namespace are reachable by their short names.
		public static object Eval(EvaluationContext context, string code)
		{
			EvaluationDomain domain = context.provider.GetEvaluationDomain();
			if (domain.engine == null)
			{
				Assembly[] assemblies = context.provider.GetAssemblyReferences();
				string[] imports = context.provider.GetImports();
				Engine engine = new Engine(options => { options.AllowClr(assemblies).SetTypeConverter(e => new Entiers(e)); options.Interop.ValueCoercion &= ~ValueCoercionType.String; });
				foreach (Type type in assemblies.Distinct().SelectMany(a => a.GetExportedTypes()))
					if (!type.IsNested && !type.IsGenericTypeDefinition && (type.Namespace == null || imports.Contains(type.Namespace)))
						engine.SetValue(type.Name, TypeReference.CreateTypeReference(engine, type));
				domain.engine = engine;
			}
			return domain.engine.Evaluate(code).ToObject();
		}
	}
}
