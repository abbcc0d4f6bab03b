// Stand-in for the Boo language runtime that compiled scripts call (Boo.Lang).
using System.Collections;

namespace Boo.Lang
{
	public class Hash : Hashtable { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, int rhs) => lhs + rhs;
	}
}
