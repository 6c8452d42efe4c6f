// Stand-in for Unity's scripting runtime (Boo.Lang.Runtime and UnityScript.Lang), which is not
// served on NuGet: only the calls the game's scripts make.
using System;
using System.Globalization;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static string Text(object o) => Convert.ToString(o, CultureInfo.InvariantCulture);

		public static string op_Addition(string a, string b) => a + b;
		public static string op_Addition(string a, object b) => a + Text(b);
		public static string op_Addition(object a, string b) => Text(a) + b;
	}
}

namespace UnityScript.Lang
{
	public class Array
	{
		object[] items;

		public Array(params object[] items) { this.items = items; }

		public System.Array ToBuiltin(Type type)
		{
			var builtin = System.Array.CreateInstance(type, items.Length);
			items.CopyTo(builtin, 0);
			return builtin;
		}
	}
}
