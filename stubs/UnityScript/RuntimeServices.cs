// Replacement of Boo.Lang.Runtime.RuntimeServices (Boo runtime not shipped): late-bound equality, truth, operators, slicing and member access by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
		const BindingFlags Statics = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

		// Numbers (not enums, chars or bools) follow C# promotion in operators and compare by value.
		static bool IsNumeric(object o)
		{
			TypeCode c = Type.GetTypeCode(o?.GetType());
			return c >= TypeCode.SByte && c <= TypeCode.Double && !o.GetType().IsEnum;
		}

		public static bool ToBool(object value)
		{
			switch (value)
			{
				case null: return false;
				case bool b: return b;
				case string s: return s.Length != 0;
			}
			if (IsNumeric(value)) return Convert.ToDouble(value) != 0;
			MethodInfo toBool = Conversion(value.GetType(), typeof(bool));
			return toBool == null || (bool)toBool.Invoke(null, new[] { value });
		}

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null)
			{
				// A type with its own == (a destroyed UnityEngine.Object equals null) decides.
				object o = lhs ?? rhs;
				if (o.GetType().IsValueType) return false;
				MethodInfo eq = o.GetType().GetMethods(Statics).FirstOrDefault(m => m.Name == "op_Equality" && m.GetParameters().All(p => p.ParameterType.IsInstanceOfType(o)));
				return eq != null && (bool)eq.Invoke(null, new[] { lhs, rhs });
			}
			if (IsNumeric(lhs) && IsNumeric(rhs)) return (bool)Arithmetic("op_Equality", lhs, rhs);
			if (lhs is System.Array a && rhs is System.Array b) return op_Equality(a, b);
			if (lhs is string || rhs is string) return lhs.Equals(rhs);
			MethodInfo op = Operator("op_Equality", ref lhs, ref rhs);
			return op != null ? ToBool(op.Invoke(null, new[] { lhs, rhs })) : lhs.Equals(rhs);
		}

		public static bool op_Equality(System.Array lhs, System.Array rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null || lhs.Length != rhs.Length) return false;
			for (int i = 0; i < lhs.Length; i++)
				if (!EqualityOperator(lhs.GetValue(i), rhs.GetValue(i))) return false;
			return true;
		}

		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (IsNumeric(lhs) && IsNumeric(rhs)) return Arithmetic(operatorName, lhs, rhs);
			if (operatorName == "op_Addition" && (lhs is string || rhs is string)) return string.Concat(lhs, rhs);
			MethodInfo op = Operator(operatorName, ref lhs, ref rhs);
			if (op == null) throw new MissingMethodException($"No {operatorName} for {lhs?.GetType()} and {rhs?.GetType()}");
			return op.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new[] { lhs, rhs }, null);
		}

		// Both operands are computed in the wider of their types, at least int, as C# does.
		static object Arithmetic(string op, object a, object b)
		{
			TypeCode t = (TypeCode)Math.Max((int)Type.GetTypeCode(a.GetType()), (int)Type.GetTypeCode(b.GetType()));
			switch (t)
			{
				case TypeCode.Double: return Compute(op, Convert.ToDouble(a), Convert.ToDouble(b));
				case TypeCode.Single: return Compute(op, Convert.ToSingle(a), Convert.ToSingle(b));
				case TypeCode.UInt64: return Compute(op, Convert.ToUInt64(a), Convert.ToUInt64(b));
				case TypeCode.Int64: case TypeCode.UInt32: return Compute(op, Convert.ToInt64(a), Convert.ToInt64(b));
				default: return Compute(op, Convert.ToInt32(a), Convert.ToInt32(b));
			}
		}

		static object Compute<T>(string op, T x, T y) where T : INumber<T> => op switch
		{
			"op_Addition" => x + y,
			"op_Subtraction" => x - y,
			"op_Multiply" => x * y,
			"op_Division" => x / y,
			"op_Modulus" => x % y,
			"op_LessThan" => x < y,
			"op_LessThanOrEqual" => x <= y,
			"op_GreaterThan" => x > y,
			"op_GreaterThanOrEqual" => x >= y,
			"op_Equality" => x == y,
			"op_Inequality" => x != y,
			_ => throw new MissingMethodException("Unknown operator " + op),
		};

		// A user-defined operator of either operand's type; the operands are converted to its parameters.
		static MethodInfo Operator(string name, ref object lhs, ref object rhs)
		{
			object[] args = { lhs, rhs };
			var candidates = new[] { lhs?.GetType(), rhs?.GetType() }.Where(t => t != null)
				.SelectMany(t => t.GetMethods(Statics)).Where(m => m.Name == name).ToList();
			foreach (bool coerce in new[] { false, true })
				foreach (MethodInfo m in candidates)
				{
					object[] bound = Bind(m.GetParameters(), args, coerce);
					if (bound == null) continue;
					lhs = bound[0];
					rhs = bound[1];
					return m;
				}
			return null;
		}

		// op_Implicit or op_Explicit from a value of type 'from' to 'to', declared on either type.
		static MethodInfo Conversion(Type from, Type to) =>
			from.GetMethods(Statics).Concat(to.GetMethods(Statics)).FirstOrDefault(m =>
				(m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to
				&& m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			MethodInfo conversion = Conversion(value.GetType(), toType);
			if (conversion != null) return conversion.Invoke(null, new[] { value });
			if (IsNumeric(value) && toType.IsPrimitive) return Convert.ChangeType(value, toType);
			return value;
		}

		public static int UnboxInt32(object value) => Convert.ToInt32(value);

		public static float UnboxSingle(object value) => Convert.ToSingle(value);

		// Slicing with an empty name uses the default indexer; a named one slices that member's value.
		public static object GetSlice(object target, string name, object[] args)
		{
			if (name.Length != 0) target = GetProperty(target, name);
			if (target is System.Array array) return array.GetValue(args.Select(UnboxInt32).ToArray());
			return Call(Indexers(target).Select(p => p.GetMethod), target, args);
		}

		public static object SetSlice(object target, string name, object[] args)
		{
			if (name.Length != 0) target = GetProperty(target, name);
			object value = args[args.Length - 1];
			if (target is System.Array array)
				array.SetValue(Coerce(value, array.GetType().GetElementType()), args.Take(args.Length - 1).Select(UnboxInt32).ToArray());
			else
				Call(Indexers(target).Where(p => p.CanWrite).Select(p => p.SetMethod), target, args);
			return value;
		}

		static IEnumerable<PropertyInfo> Indexers(object target) =>
			target.GetType().GetProperties(All).Where(p => p.GetIndexParameters().Length != 0);

		// Members of a Type target are its static ones.
		internal static object GetProperty(object target, string name)
		{
			Type type = target as Type ?? target.GetType();
			object instance = target is Type ? null : target;
			PropertyInfo p = type.GetProperties(All).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
			if (p != null) return p.GetValue(instance);
			FieldInfo f = type.GetField(name, All);
			if (f != null) return f.GetValue(instance);
			throw new MissingMemberException(type.FullName, name);
		}

		public static object SetProperty(object target, string name, object value)
		{
			Type type = target as Type ?? target.GetType();
			object instance = target is Type ? null : target;
			PropertyInfo p = type.GetProperties(All).FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0 && x.CanWrite);
			FieldInfo f = type.GetField(name, All);
			if (p != null) p.SetValue(instance, Coerce(value, p.PropertyType));
			else if (f != null) f.SetValue(instance, Coerce(value, f.FieldType));
			else throw new MissingMemberException(type.FullName, name);
			return value;
		}

		internal static object Invoke(object target, string name, object[] args)
		{
			Type type = target as Type ?? target.GetType();
			return Call(type.GetMethods(target is Type ? Statics : All).Where(m => m.Name == name), target, args);
		}

		// The first method whose parameters take the arguments as they are, else after Coerce.
		static object Call(IEnumerable<MethodInfo> methods, object target, object[] args)
		{
			List<MethodInfo> list = methods.ToList();
			foreach (bool coerce in new[] { false, true })
				foreach (MethodInfo m in list)
				{
					object[] bound = Bind(m.GetParameters(), args, coerce);
					if (bound != null)
						return m.Invoke(m.IsStatic ? null : target, BindingFlags.DoNotWrapExceptions, null, bound, null);
				}
			throw new MissingMethodException($"No {list.FirstOrDefault()?.Name ?? "member"} on {target} taking ({string.Join(", ", args.Select(a => a?.GetType().Name ?? "null"))})");
		}

		static object[] Bind(ParameterInfo[] parameters, object[] args, bool coerce)
		{
			if (parameters.Length != args.Length) return null;
			object[] bound = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type t = parameters[i].ParameterType;
				object v = args[i];
				if (v == null ? t.IsValueType && Nullable.GetUnderlyingType(t) == null : !t.IsInstanceOfType(v))
				{
					if (!coerce || v == null) return null;
					v = Coerce(v, t);
					if (!t.IsInstanceOfType(v)) return null;
				}
				bound[i] = v;
			}
			return bound;
		}
	}
}
