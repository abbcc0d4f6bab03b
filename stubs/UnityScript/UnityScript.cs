// Stand-in for the UnityScript language runtime that compiled scripts call (UnityScript.Lang).
using System;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a) => a.Length;
	}
}
