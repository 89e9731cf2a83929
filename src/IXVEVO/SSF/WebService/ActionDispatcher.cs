using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXVEVO.SSF.Common;

namespace IXVEVO.SSF.WebService
{
	public class ActionDispatcher
	{
		private const string ResultKey = "results";
		private const string DefaultActionKey = "defaultaction";
		private readonly Dictionary<string, MethodInfo> _methodCache = new Dictionary<string, MethodInfo>();

		public ActionDispatcher()
		{
			//Allow for a method at IController level or lower to be called from the endpoint
			IEnumerable<MethodInfo> methods = (
				from methodInfo in typeof(IController).GetMethods().Concat(typeof(ISoftwareController).GetMethods())
				select methodInfo);

			foreach (var methodInfo in methods)
			{
				// Invoke always passes an empty argument array, so methods with parameters cannot
				// be actions.
				if (methodInfo.GetParameters().Length != 0)
				{
					if (DebugLog.IsDebug)
					{
						DebugLog.LogDebugMessage(string.Format("Method {0} of IController cannot take parameters.", methodInfo.Name));
					}
					continue;
				}
				//Actions are super limited and are just the Lowercased Method name.
				_methodCache[methodInfo.Name.ToLowerInvariant()] = methodInfo;
			}
			// An empty action runs DefaultAction. This throws KeyNotFoundException at construction
			// unless a parameterless method named DefaultAction exists, in any casing.
			_methodCache[string.Empty] = _methodCache[DefaultActionKey];
		}

		/// <param name="result">The result from the action, if the action returns void, we execute Results() and return that.</param>
		/// <returns>true, if we can handle the actionString.</returns>
		public bool TryPerformAction(IController controller, string actionString, out Object result)
		{
			// A null action is treated as empty, so it runs the default action.
			actionString = (actionString ?? "").ToLowerInvariant();
			MethodInfo mi;
			if (!_methodCache.TryGetValue(actionString, out mi))
			{
				result = null;
				return false;
			}
			result = mi.Invoke(controller, new object[] { });
			if (mi.ReturnType == typeof(void))
			{
				// Void actions reply with whatever the parameterless Results method returns. That
				// method must exist, or this lookup throws.
				result = _methodCache[ResultKey].Invoke(controller, new object[] {});
			}
			return true;
		}
	}
}
