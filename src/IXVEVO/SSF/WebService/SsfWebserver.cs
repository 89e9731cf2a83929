using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService.Exceptions;
using IXVEVO.SSF.WebService.Models;
using IXVEVO.SSF.WebService.Utility;

namespace IXVEVO.SSF.WebService
{
    /// <summary>
    /// Local HTTP server that checks each caller's host against the configured domain list before
    /// routing the request to a controller action and writing a JSON or JSONP reply.
    /// </summary>
    public class SsfWebserver : SsfServer
    {
        private string _lastRequestDomain;
        private const string CallbackKey = "callback";

        private int Port { get; set; }
        
        public SsfWebserver()
            : this(8092)
        {
        }
        
        // Create a new listener.
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Allows only word characters, so the JSONP callback name cannot inject script into the
        /// reply; an empty name also matches.
        /// </summary>
        private readonly Regex _validJsonPCallback = new Regex(@"^[\w]*$");
        private DateTime _lastRequestDate = DateTime.MinValue;

        public SsfWebserver(int port)
        {
            Router.IgnoreRoute("favicon.ico");
            Port = port;
        }

        public override void Start()
        {
            DebugLog.Flush(true);
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            _listener.Start();
            // One accept is pending at a time; GetContextCallback queues the next one when it
            // finishes.
            _listener.BeginGetContext(GetContextCallback, null);
        }

        public override void Stop()
        {
            //Stop listener
            _listener.Stop();
            if (DebugLog.IsDebug)
            {
                DebugLog.LogWithProductInfo(Assembly.GetEntryAssembly().GetName().Name, Assembly.GetExecutingAssembly().GetName().Name, Application.ProductVersion, false);
            }
            DebugLog.Flush(true);
        }

        private void GetContextCallback(IAsyncResult result)
        {
            // After Stop the pending callback still fires; returning here ends the accept loop
            // instead of calling EndGetContext on a closed listener.
            if (!_listener.IsListening)
            {
                return;
            }
            try
            {
                var context = _listener.EndGetContext(result);
                var request = context.Request;
                var response = context.Response;

                DebugLog.LogDebugMessage(string.Format("Processing call to URL '{0}'", request.Url), DebugLog.IndentType.Indent);

                //Get callback querystring param, if any. 
                //Only take the first param value because its possible for there to be multiple params with same name.
                string jsonpCallback = request.QueryString.Get(CallbackKey);
                
                //Identify referring domain
                string callerUrl;
                
                // JSONP requests come from script tags, which send a Referer but no Origin, so the
                // caller's site is read from the header that matches the request style.
                if (jsonpCallback != null)
                {
                    //Remove the callback param key, because when the API is called, it will be invalid.
                    //Callback not a valid URL parameter.
                    request.QueryString.Remove(CallbackKey);
                    // A repeated callback parameter arrives joined by commas, for example "a,b"
                    // gives "a".
                    jsonpCallback = jsonpCallback.Split(',')[0];
                    callerUrl = request.Headers["Referer"];
                }
                else
                {
                    callerUrl = request.Headers["Origin"];
                }
                WrappedResult wrappedOutput;
                // A missing header gives null, which also fails this check and yields 403 with
                // MalformedOrigin.
                if (!Uri.IsWellFormedUriString(callerUrl, UriKind.Absolute))
                {
                    response.StatusCode = (int)HttpStatusCode.Forbidden;
                    string errorString = String.Format("Malformed origin '{0}'", callerUrl);
                    DebugLog.LogDebugMessage(errorString,DebugLog.IndentType.Indent);
                    wrappedOutput = new WrappedResult
                        {
                            Progress = -1,
                            code = (HttpStatusCode)response.StatusCode,
                            message = ErrorCodes.MalformedOrigin,
                            ResultDate = DateTime.UtcNow,
                            status = Status.Error.ToString(),
                            Result = errorString
                        };
                }
                else
                {
                    // Only the host is compared, so the scheme and port of the calling page do not
                    // affect approval.
                    string callerHost = new Uri(callerUrl).GetComponents(UriComponents.Host, UriFormat.Unescaped);

                    if (!CheckDomain(callerHost))
                    {
                        response.StatusCode = (int)HttpStatusCode.Forbidden;
                        string errorString = String.Format("Invalid origin or referer '{0}'", callerUrl);
                        DebugLog.LogDebugMessage(errorString, DebugLog.IndentType.Indent);
                        wrappedOutput = new WrappedResult
                        {
                            Progress = -1,
                            code = (HttpStatusCode)response.StatusCode,
                            message = ErrorCodes.OriginNotHp,
                            ResultDate = DateTime.UtcNow,
                            status = Status.Error.ToString(),
                            Result = errorString
                        };
                        // Sent on the listener thread before the next accept is queued, so a slow
                        // report delays this reply and every other caller by up to 10 seconds.
                        SendDomainErrorReport(callerHost);
                    }
                    else
                    {
                        wrappedOutput = ProcessWrappedOutput(request, response);
                        // Echoes the exact approved origin rather than a wildcard, so browsers
                        // accept the cross-origin reply only for that site.
                        response.AddHeader(@"Access-Control-Allow-Origin", callerUrl);
                    }
                }

                WriteResponse(wrappedOutput, jsonpCallback, response);
            }
            catch (Exception ex)
            {
                DebugLog.LogDebugMessage(String.Format("Unknown error occurred: {0}", ex),DebugLog.IndentType.Indent);
            }
            // Re-armed after every request, including failed ones, so a single bad request does
            // not stop the server from listening; not once Stop has closed the listener.
            if (_listener.IsListening)
            {
                _listener.BeginGetContext(GetContextCallback, null);
            }
        }

        /// <summary>
        /// Checks provided string against whitelist of approved domains (which may contain '*' wildcards)
        /// and returns true if string matches and false if not.
        /// </summary>
        /// <param name="domainToCheck">The string to compare against the whitelist.</param>
        /// <returns>Boolean signalling match.</returns>
        private bool CheckDomain(String domainToCheck)
        {

            // Defaults to rejection: no config file, no domains node, or any exception leaves the
            // caller unapproved.
            bool isValid = false;
            try
            {
                if (ConfigFile != null)
                {
                    //read config.xml
                    XmlNode domains = ConfigFile.SelectSingleNode("configuration/domains");
                    if (domains != null && domains.ChildNodes != null)
                        for (int x = 0, cnt = domains.ChildNodes.Count; x < cnt; x++)
                        {
                            XmlNode n = domains.ChildNodes[x];
                            if (n != null)
                            {
                                string domain = n.InnerText;
                                string pattern = "^" + domain.Replace(".", "\\.").Replace("*", ".*") + "$";
                                // Matching ignores case, since host names are case-insensitive.
                                if (Regex.Match(domainToCheck, pattern, RegexOptions.IgnoreCase).Success)
                                {
                                    isValid = true;
                                    break;
                                }
                            }
                        }
                }
            }
            catch (Exception ex)
            {
                DebugLog.LogDebugMessage(string.Format("Error CheckDomain.\n{0}", ex),DebugLog.IndentType.Indent);
            }

            return isValid;
        }

        /// <summary>
        /// Reports an unapproved caller to a remote page at most once per 24 hours for the same
        /// host; a different host is reported straight away.
        /// </summary>
        private void SendDomainErrorReport(string origin)
        {
            //check if previously send
            bool isMoreThanOneDay = (DateTime.Now > _lastRequestDate.AddHours(24));

            // Only the last reported host is remembered, so two alternating unapproved hosts are
            // each reported every time.
            if ((String.IsNullOrEmpty(_lastRequestDomain) || origin != _lastRequestDomain) || isMoreThanOneDay)
            {
                _lastRequestDomain = origin;
                // Recorded before the request is sent, so a failed report still counts toward the
                // 24 hour limit.
                _lastRequestDate = DateTime.Now;
                string invalidCallerUrl = "http://invalid-caller.example/ssf_invalidCaller.html";
                StringBuilder sb = new StringBuilder();
                sb.Append("?url=" + origin);
                sb.Append("&ssfversion=" + VersionChecker.GetInstallerVersion());
                sb.Append("&dllversion=" + ConfigVersion);
                sb.Append("&end");

                String url = invalidCallerUrl + sb;

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Proxy = WebRequest.DefaultWebProxy;
                // Ten seconds, in milliseconds.
                req.Timeout = 10000;

                DebugLog.LogDebugMessage(string.Format("Send ssf invalid caller report: {0}", url), DebugLog.IndentType.Indent);

                WebResponse response = null;
                try
                {
                    // Failures are logged only in debug mode and never reach the caller.
                    response = req.GetResponse();
                }
                catch (Exception exc)
                {
                    if (DebugLog.IsDebug)
                    {
                        DebugLog.LogDebugMessage("Exception in SendIISLog for session: " + exc.Message, DebugLog.IndentType.Indent);
                    }
                }
                finally
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Generates and writes response out to client that originated request.
        /// </summary>
        /// <param name="wrappedOutput">The wrapped object to be converted to JSON and returned to the user.</param>
        /// <param name="jsonpCallback">The jsonp callback if specified, else null</param>
        /// <param name="response">The HttpListenerResponse to write to.</param>
        private void WriteResponse(WrappedResult wrappedOutput, string jsonpCallback, HttpListenerResponse response)
        {
            // Any failure while writing is logged and dropped, because the client connection may
            // already be gone.
            try
            {
                string responseString = Common.JsonConverter.SerializeObject(wrappedOutput);

                //If callback exists, we should set the content type to application/javascript
                //and we should set the status code to 200 because we want the javascript to
                //always execute on the client.
                if (jsonpCallback != null)
                {
                    response.ContentType = "application/javascript";
                    // JSONP replies always use 200 so the browser runs the script; the real status
                    // is carried in the JSON body's code field.
                    response.StatusCode = (int)HttpStatusCode.OK;
                    responseString = string.Format(@"{0}({1});", jsonpCallback, responseString);

                    //Check if callback is valid for preventing XSS. If not, return a proper error
                    if (!_validJsonPCallback.IsMatch(jsonpCallback))
                    {
                        response.StatusCode = (int)HttpStatusCode.BadRequest;
                        DebugLog.LogDebugMessage("Invalid jsonp callback function.", DebugLog.IndentType.Indent);

                        wrappedOutput = new WrappedResult
                        {
                            code = HttpStatusCode.BadRequest,
                            message = ErrorCodes.InvalidJsonpCallback,
                            Progress = -1,
                            ResultDate = DateTime.UtcNow,
                            Result = "Invalid jsonp callback function.",
                            status = Utilities.GetStatusValueByCode((int)HttpStatusCode.BadRequest).ToString()
                        };
                        responseString = Common.JsonConverter.SerializeObject(wrappedOutput);
                    }
                }
                else
                {
                    response.ContentType = "application/json";
                }

                var buffer = Encoding.UTF8.GetBytes(responseString);
                // The length is set from the UTF-8 byte count, not the character count, so
                // non-ASCII text is not cut off.
                response.ContentLength64 = buffer.Length;

                using (var output = response.OutputStream)
                {
                    output.Write(buffer, 0, buffer.Length);
                }
                response.Close();
            }
            catch(Exception ex)
            {
                DebugLog.LogDebugMessage(string.Format("Error generating and sending response.\n{0}",ex),DebugLog.IndentType.Indent);
            }
        }
        /// <summary>
        /// Wraps output to an object into a custom wrapper (Wrapped output)
        /// Handles exceptions as well
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        private WrappedResult ProcessWrappedOutput(HttpListenerRequest request, HttpListenerResponse response)
        {
            try
            {
                return new WrappedResult(HandleResponse(request));
            }
            catch (HttpException ex)
            {
                // HttpException subclasses carry their own status, for example 404 for an unknown
                // controller, which becomes the response status.
                response.StatusCode = ex.GetHttpCode();
                return new WrappedResult(ex);
            }
            catch (Exception ex)
            {
                response.StatusCode = (int)HttpStatusCode.InternalServerError;
                DebugLog.LogDebugMessage("Exception while handling response.", DebugLog.IndentType.Indent);
                return new WrappedResult(ex)
                    {
                        code = (HttpStatusCode)response.StatusCode,
                        status = Utilities.GetStatusValueByCode(response.StatusCode).ToString(),
                        Progress = -1,
                        message = ErrorCodes.UnknownErrorOccurred,
                        Result = ex.Message,
                        ResultDate = DateTime.UtcNow
                    };
            }
        }

        /// <summary>
        /// Handles incoming requests.
        /// </summary>
        /// <param name="request"></param>
        /// <exception cref="ControllerNotFoundException">If the controller specified in the path was not found.</exception>
        /// <exception cref="ControllerNotProvidedException">If no controller was provided.</exception>
        /// <exception cref="ActionFailedException">If the query caused an exception.</exception>
        /// <exception cref="ActionNotFoundException">If no valid action could be found on the controller.</exception>
        /// <returns></returns>
        private object HandleResponse(HttpListenerRequest request)
        {
            // The path is lowercased, so controller and action names match case-insensitively. For
            // example "/Scan/Run/" gives ["scan","run"].
            var urlPath = request.Url.LocalPath.ToLowerInvariant().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            if (urlPath.Length == 0)
            {
                DebugLog.LogDebugMessage("No controller provided.", DebugLog.IndentType.Indent);
                throw new ControllerNotProvidedException((int)HttpStatusCode.NotFound, "No controller provided.");
            }

            var controllerName = urlPath[0];
            var controller = Router.GetController(controllerName, request.Url.Query, request);
            if (controller == null)
            {
                DebugLog.LogDebugMessage(String.Format("Unable to find controller for '{0}'", controllerName), DebugLog.IndentType.Indent);
                throw new ControllerNotFoundException((int)HttpStatusCode.NotFound,
                                                      String.Format("Unable to find controller for '{0}'", controllerName));
            }

            // A path with only a controller passes a null action, and the dispatcher decides how
            // to handle that.
            var action = urlPath.Length > 1 ? urlPath[1] : null;

            try
            {
                object outputResult;

                if (!Dispatcher.TryPerformAction(controller, action, out outputResult))
                {
                    DebugLog.LogDebugMessage(String.Format("Could not find action '{0}'.", action), DebugLog.IndentType.Indent);
                    throw new ActionNotFoundException((int)HttpStatusCode.NotFound,String.Format("Could not find action '{0}'.", action));
                }

                return outputResult;
            }
            catch (Exception ex)
            {
                // Our own 404 exceptions, and handler-thrown HttpExceptions (which Invoke wraps in a
                // TargetInvocationException), pass through unchanged so their status is kept.
                if (ex is HttpException) throw; //Do not wrap thrown http exceptions.
                if (ex is TargetInvocationException && ex.InnerException is HttpException) throw ex.InnerException;

                var friendlyExceptionMessageString = string.Format("Error performing action '{0}' in controller '{1}", action, controllerName);
                
                //Logs complete error message
                DebugLog.LogDebugMessage(friendlyExceptionMessageString,DebugLog.IndentType.Indent);
                DebugLog.LogDebugMessage(String.Format("Exception error in controller '{0}', '{1}'", controllerName, ex.Message), DebugLog.IndentType.Indent);
                if (ex.InnerException != null)
                {
                    DebugLog.LogDebugMessage(String.Format("Inner exception: {0}", ex.InnerException.Message), DebugLog.IndentType.Indent);
                }
                // Any other handler failure is reported as 400 with the original exception kept as
                // its inner exception.
                throw new ActionFailedException((int)HttpStatusCode.BadRequest, ex, friendlyExceptionMessageString);
            }
        }
    }
}
