/*
 * Maps a route name to a new controller instance by scanning the given assemblies on every call
 * for a concrete IController type named as the route plus "controller", compared
 * case-insensitively. Ignored routes return null before any scan runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using IXVEVO.SSF.Common;

namespace IXVEVO.SSF.WebService
{
	public class ReflectionRouter : IRouter
	{
		public Assembly[] Assemblies { get; set; }
		ICache<ScanResult> Cache { get; set; }
		private HashSet<string> IgnoredRoutes { get; set; }
		
		public ReflectionRouter(Assembly[] searchAssemblies)
		{
			Assemblies = searchAssemblies;
			Cache = ResultCache.Instance;
			// The set is case-insensitive, so IgnoreRoute("Status") also blocks "status" even
			// though the check runs before the route is lowercased.
			IgnoredRoutes = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
		}

		public void IgnoreRoute(string routeName)
		{
			IgnoredRoutes.Add(routeName);
		}

		public IController GetController(string routeName, string queryString, HttpListenerRequest request)
		{
			if (IgnoredRoutes.Contains(routeName))
			{
                if (DebugLog.IsDebug)
                {
					DebugLog.LogDebugMessage(String.Format("Attempted route '{0}' is ignored by this controller.", routeName));
                }
				return null;
			}
			routeName = routeName.ToLowerInvariant();
			// For route "Scan", a type named ScanController or scancontroller matches, with the
			// namespace not compared; the first match in assembly array order wins.
			Type controllerType = (from s in Assemblies.SelectMany(s => s.GetTypes())
								   where !s.IsAbstract && s.GetInterfaces().Any(i => i == typeof(IController))
								   where s.Name.ToLowerInvariant() == routeName + "controller"
								   select s).FirstOrDefault();
			if (controllerType == null)
			{
				return null;
			}
			// The three-argument constructor is preferred and receives the query string, the
			// shared ResultCache instance and the request; the parameterless one is the fallback.
			ConstructorInfo ci = controllerType.GetConstructor(new[] { typeof(string), typeof(ICache<ScanResult>), typeof(HttpListenerRequest) });
			if (ci != null)
			{
				return (IController)ci.Invoke(new object[] { queryString, Cache, request });
			}
			ci = controllerType.GetConstructor(new Type[] { });
			if (ci != null)
			{
				return (IController)ci.Invoke(new object[] { });
			}
			throw new ArgumentException(string.Format("Controller {0} must contain a constructor that takes (string, ICache) parameters or a default constructor.", controllerType));
		}
	}
}
