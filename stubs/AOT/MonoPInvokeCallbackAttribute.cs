// Stand-in for AOT's MonoPInvokeCallbackAttribute: marks native callbacks, does nothing here (engine stand-in, see README).
using System;

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}
