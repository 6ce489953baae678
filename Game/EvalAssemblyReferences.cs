/*
 * Collects a fixed set of assemblies into one static array, each found through a type it defines.
 */
using System;
using System.Reflection;

[Serializable]
internal class EvalAssemblyReferences
{
    [NonSerialized]
    public static readonly Assembly[] Value = new[] { Assembly.GetExecutingAssembly(), typeof(AOT.MonoPInvokeCallbackAttribute).Assembly, typeof(object).Assembly, typeof(Newtonsoft.Json.Bson.BsonObjectId).Assembly, typeof(Boo.Lang.AbstractGenerator).Assembly, typeof(System.Runtime.CompilerServices.ExtensionAttribute).Assembly, typeof(UnityScript.Lang.Array).Assembly, typeof(UnityScript.UnityScriptCompiler).Assembly, typeof(System.Runtime.InteropServices.DefaultParameterValueAttribute).Assembly, typeof(Messaging.MessageListener).Assembly, typeof(MouseOrbit).Assembly };
}
