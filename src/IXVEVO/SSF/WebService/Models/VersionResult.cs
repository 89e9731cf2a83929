/*
 * Holds a version string that WrappedResult copies into its version field.
 */
using System;

namespace IXVEVO.SSF.WebService.Models
{
    public class VersionResult
    {
        public string Version { get; set; }

        public VersionResult(string version)
        {
            Version = version;
        }
    }
}
