using System.Diagnostics;

namespace IXVEVO.SSF.Common
{
  public static class VersionChecker
  {
    /// <summary>
    /// The file version of the installed library, the one that holds this class.
    /// </summary>
    public static string GetInstallerVersion()
    {
      return FileVersionInfo.GetVersionInfo(typeof(VersionChecker).Assembly.Location).FileVersion;
    }
  }
}
