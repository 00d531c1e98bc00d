using System.Collections.Generic;
using System.Reflection;

namespace ObvaTec.Tests.Droid
{
	// Test double for wide service interfaces: records the names of the members called; bool members answer true.
	public class CallRecorder : DispatchProxy
	{
		public readonly List<string> Calls = new List<string>();

		public static T Create<T>(out CallRecorder recorder)
		{
			var proxy = Create<T, CallRecorder>();
			recorder = (CallRecorder)(object)proxy;
			return proxy;
		}

		protected override object Invoke(MethodInfo targetMethod, object[] args)
		{
			Calls.Add(targetMethod.Name);
			return targetMethod.ReturnType == typeof(bool) ? (object)true : null;
		}
	}
}
