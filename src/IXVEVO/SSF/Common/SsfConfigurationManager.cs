using System.Collections.Specialized;
using System.Configuration;

namespace IXVEVO.SSF.Common
{
  public static class SsfConfigurationManager
  {
    /// <summary>
    /// The appSettings of the running program's config file.
    /// </summary>
    public static NameValueCollection AppSettings
    {
      get { return ConfigurationManager.AppSettings; }
    }
  }
}
