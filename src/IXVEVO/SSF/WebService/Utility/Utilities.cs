/*
 * Maps an HTTP status code to a result Status.
 */
using IXVEVO.SSF.WebService.Models;

namespace IXVEVO.SSF.WebService.Utility
{
    public static class Utilities
    {
        public static Status GetStatusValueByCode(int code)
        {
            // Codes 100 to 399 give Success, 400 to 499 give Fail, and anything else, such as 500
            // or 0, gives Error.
            if (code > 99 && code < 400)
            {
                return Status.Success;
            }
            
            if (code >= 400 && code <= 499)
            {
                return Status.Fail;
            }
            
            return Status.Error;
        }
    }
}
