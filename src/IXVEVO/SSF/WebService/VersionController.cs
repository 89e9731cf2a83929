using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService.Models;

namespace IXVEVO.SSF.WebService
{
    /// <summary>
    /// Built-in controller at /version: answers the installed version.
    /// </summary>
    public class VersionController : IController
    {
        public void DefaultAction()
        {
        }

        public object Results()
        {
            return new VersionResult(VersionChecker.GetInstallerVersion());
        }
    }
}
