using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService.Exceptions;
using IXVEVO.SSF.WebService.Utility;
using System.Runtime.CompilerServices;

namespace IXVEVO.SSF.WebService.Models
{
    /// <summary>
    /// Shape of every JSON reply: the ScanResult fields plus code, status, message and version.
    /// </summary>
    [Serializable]
    public class WrappedResult : ScanResult
    {
        public HttpStatusCode code { get; set; }
        public string status { get; set; }
        public string message { get; set; }
        public string version { get; set; }

        public WrappedResult()
        {

        }
        /// <summary>
        /// Constructor for WrappedResult.
        /// Takes in any result object, wraps it and performs the anonymous object check.
        /// </summary>
        /// <param name="o"></param>
        public WrappedResult(Object o)
        {
            //Check base props if object is already a ScanResult (that is not an object with an unknown wrapper).
            if (o is ScanResult)
            {
                var scanResult = o as ScanResult;
                code = HttpStatusCode.OK;
                status = Status.Success.ToString();
                //Take base properties of ScanResult
                CopyBaseProperties(scanResult);

                //Check to see if the result is an http exception.
                if (scanResult.Result is HttpException)
                {
                    var httpException = scanResult.Result as HttpException;
                    message = httpException.Message;
                    code = (HttpStatusCode)httpException.GetHttpCode();
                    status = Status.Error.ToString();
                    Progress = -1;
                    Result = httpException.Message;
                    return;
                }
                //Check to see if the result is a general exception
                if (scanResult.Result is Exception)
                {
                    var exception = (scanResult.Result as Exception);
                    // A message with no space is left out of the message field and only appears in
                    // Result.
                    if (exception.Message.Contains(" "))
                    {
                        message = exception.Message;
                    }
                    code = HttpStatusCode.InternalServerError;
                    status = Status.Error.ToString();
                    Progress = -1;
                    Result = exception.Message;
                    return;
                }
            }
            else
            {
                // Must come before the HttpException test, since SsfBaseException derives from it
                // and would otherwise lose its Description and status mapping.
                if (o is SsfBaseException)
                {
                    var ex = o as SsfBaseException;
                    message = ex.Message;
                    Result = ex.Description;
                    code = (HttpStatusCode)ex.GetHttpCode();
                    status = Utilities.GetStatusValueByCode(ex.GetHttpCode()).ToString();
                    Progress = -1;
                    ResultDate = DateTime.UtcNow;
                    return;
                }
                if (o is HttpException)
                {
                    var ex = o as HttpException;
                    message = ex.Message;
                    code = (HttpStatusCode)ex.GetHttpCode();
                    status = Status.Error.ToString();
                    return;
                }
                // Placed after the more specific exception types so that they keep their own
                // codes.
                if (o is Exception)
                {
                    var ex = o as Exception;
                    message = ex.Message;
                    code = HttpStatusCode.InternalServerError;
                    status = Status.Error.ToString();
                    return;
                }
                if (o is VersionResult)
                {
                    var version = o as VersionResult;
                    this.version = version.Version;
                    this.Result = o;
                    status = Status.Success.ToString();
                    message = "";
                    code = HttpStatusCode.OK;
                    return;
                }
                //Check to see if it's an anonymous object, if so, perform the anonymous object check
                if (IsAnonymousObject(o))
                {
                    var objectType = o.GetType();

                    //Check to see if it has a string Version property
                    if (string.IsNullOrEmpty(version) &&
                        objectType.GetProperties().Any(x => x.PropertyType == typeof(string) && string.Compare(x.Name, "Version", StringComparison.InvariantCultureIgnoreCase) == 0))
                    {
                        //Check to see if Version is not null or empty
                        if (!String.IsNullOrEmpty(objectType.GetProperty("version", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).GetValue(o, null) as string))
                        {
                            code = HttpStatusCode.OK;
                            message = "";
                            status = Status.Success.ToString();
                            Progress = 100;
                            ResultDate = DateTime.UtcNow;
                            Result = o;
                            return;
                        }
                    }
                }
                // A string, any other object, and an anonymous one without a version, is the result
                // as it is.
                this.Result = o;
                code = HttpStatusCode.OK;
                status = Status.Success.ToString();
                message = "";
            }
        }

        /// <summary>
        /// Identifies compiler-generated anonymous types from C# ("&lt;&gt;") or VB ("VB$") by
        /// their name and attributes.
        /// </summary>
        private static bool IsAnonymousObject(object o)
        {
            if (o == null)
            {
                return false;
            }
            var objectType = o.GetType();
            if (Attribute.IsDefined(objectType, typeof(CompilerGeneratedAttribute), false)
                && (objectType.IsGenericType) && (objectType.Name.Contains("AnonymousType")))
            {
                //With either '<>' or 'VB$' present, you can assume it's anonymous. 
                if ((objectType.Name.StartsWith("<>") || objectType.Name.StartsWith("VB$")))
                {
                    // Returns true only when the generated type is not marked NotPublic.
                    return (objectType.Attributes & System.Reflection.TypeAttributes.NotPublic) == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies only the base fields; code, status and message stay unset.
        /// </summary>
        public WrappedResult(ScanResult unwrappedResult)
        {
            CopyBaseProperties(unwrappedResult);
        }

        /// <summary>
        /// The code is cast to HttpStatusCode without a range check; status is stored in its
        /// lowercase text form.
        /// </summary>
        public WrappedResult(ScanResult unwrappedResult, int code, Status status, string message = "" )
        {
            CopyBaseProperties(unwrappedResult);
            this.status = status.ToString();
            this.code = (HttpStatusCode)code;
            this.message = message;
        }

        private void CopyBaseProperties(ScanResult unwrappedResult)
        {
            Progress = unwrappedResult.Progress;
            Result = unwrappedResult.Result;
            ResultDate = unwrappedResult.ResultDate;
        }
    }
}
