using System;
using System.Net;
using System.Web;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService;

namespace IXVEVO.SSF.WebService.Tests
{
    /// <summary>
    /// The plug-in controller of the signed test assembly, found at /echo. The query string
    /// chooses a failure: "fail=conflict" throws HttpException(409), any other "fail" an ordinary
    /// exception; "anonymous" makes Results an anonymous object.
    /// </summary>
    public class EchoController : IController
    {
        private readonly string _queryString;
        private readonly ICache<ScanResult> _cache;

        public EchoController(string queryString, ICache<ScanResult> cache, HttpListenerRequest request)
        {
            _queryString = queryString;
            _cache = cache;
        }

        public void DefaultAction()
        {
            if (_queryString.Contains("fail=conflict")) throw new HttpException(409, "Conflict");
            if (_queryString.Contains("fail")) throw new InvalidOperationException("Failed on purpose");
            _cache.Set("echo", new ScanResult { Progress = 100, Result = _queryString, ResultDate = DateTime.Now });
        }

        public object Results()
        {
            if (_queryString.Contains("anonymous")) return new { Echo = _queryString };
            return _cache.Get("echo");
        }
    }
}
