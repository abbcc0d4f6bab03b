// Stand-in for the Boo language runtime (Boo.Lang): its Hash, a Hashtable.
using System.Collections;

namespace Boo.Lang
{
	public class Hash : Hashtable { }
}
