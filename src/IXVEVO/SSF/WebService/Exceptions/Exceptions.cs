/*
 * Exception types for routing and action failures in the web service. Each carries an HTTP status
 * code and a message taken from an ErrorCodes constant, and the base type adds a free-text
 * Description. WrappedResult turns one into output by copying the message, placing the Description
 * in Result and deriving status from the code.
 */
using System;
using System.Web;

namespace IXVEVO.SSF.WebService.Exceptions
{
    public class SsfBaseException : HttpException
    {
        public string Description { get; set; }

        public SsfBaseException(int httpCode, string message, string description)
            : base(httpCode, message)
        {
            Description = description;
        }

        /// <summary>
        /// Leaves Description null, so the wrapped output built from such an exception has a null
        /// Result.
        /// </summary>
        public SsfBaseException(int httpCode, string message, Exception innerException)
            : base(httpCode, message, innerException)
        {
        }

        public SsfBaseException(int httpCode, string message, Exception innerException, string description)
            : base(httpCode, message, innerException)
        {
            Description = description;
        }

    }
    public class ActionNotFoundException : SsfBaseException
    {
        public ActionNotFoundException(int httpCode, string description)
            : base(httpCode, Common.ErrorCodes.ActionNotFound, description)
        {
        }
    }

    /// <summary>
    /// HandleResponse throws this with code 400, keeping the exception the action threw as the
    /// inner exception.
    /// </summary>
    public class ActionFailedException : SsfBaseException
    {
        public ActionFailedException(int httpCode, Exception innerException)
            : base(httpCode, Common.ErrorCodes.ActionFailed, innerException)
        {
        }

        public ActionFailedException(int httpCode, Exception innerException, string description)
            : base(httpCode, Common.ErrorCodes.ActionFailed, innerException, description)
        {
        }
    }

    public class ControllerNotFoundException : SsfBaseException
    {
        public ControllerNotFoundException(int httpCode, string description)
            : base(httpCode, Common.ErrorCodes.ControllerNotFound, description)
        {
        }
    }

    public class ControllerNotProvidedException : SsfBaseException
    {
        public ControllerNotProvidedException(int httpCode, string description)
            : base(httpCode, Common.ErrorCodes.ControllerNotProvided, description)
        {
        }
    }
}
