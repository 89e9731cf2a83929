using System.Net;

namespace IXVEVO.SSF.WebService
{
    public interface IRouter
    {
        void IgnoreRoute(string routeName);

        /// <summary>
        /// Returns a new controller for the route, or null when the route is ignored or unknown.
        /// </summary>
        IController GetController(string routeName, string queryString, HttpListenerRequest request);
    }
}
