/*
 * Base for the service's servers, whose constructor sets up debug logging, loads the config
 * resource, then builds the router and dispatcher. Debug output is enabled by the log's own
 * initialization or by a DebugEnabled app setting that parses as true. Controller assemblies come
 * from a plugin loader that filters candidate files, checks signatures and keeps assemblies
 * implementing IController. The assembly declaring IController is then added, so controllers
 * declared there are routable too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService.DynamicLoading.Concrete;
using IXVEVO.SSF.WebService.DynamicLoading;
using DynamicLoading = IXVEVO.SSF.WebService.DynamicLoading;

namespace IXVEVO.SSF.WebService
{
  public abstract class SsfServer : ISsfServer
  {
    #region Properties
    protected IRouter Router { get; set; }
    protected ActionDispatcher Dispatcher { get; set; }
    protected XmlDocument ConfigFile { get; set; }
    protected string ConfigVersion { get; set; }
    #endregion

    #region Methods
    protected SsfServer()
    {
      DebugLog.Init("IXVEVO.SSF.WebService", false);
      if (DebugLog.IsDebug)
      {
        DebugLog.LogWithProductInfo(Assembly.GetEntryAssembly().GetName().Name, Assembly.GetExecutingAssembly().GetName().Name, Application.ProductVersion, true);
      }

      var debugEnabledString = SsfConfigurationManager.AppSettings["DebugEnabled"];
      Boolean debugBool;
      // A missing or unparsable value leaves debugBool false, so this setting can only enable
      // debug, never turn it off.
      Boolean.TryParse(debugEnabledString, out debugBool);
      if (debugBool)
      {
        DebugLog.IsDebug = true;
      }

      // The config loads before the plugins, and the router and dispatcher are assigned last, so a
      // derived constructor, which runs after this one, sees all of them set.
      LoadHPSSFConfig();
      List<Assembly> assemblies = LoadControllerPlugins().ToList();
      assemblies.Add(Assembly.GetAssembly(typeof(IController)));
      Router = new ReflectionRouter(assemblies.ToArray());
      Dispatcher = new ActionDispatcher();
    }
  
    #endregion

    #region Assembly Loading

    /// <summary>
    /// Loads controller plugins from the controller folder.
    /// </summary>
    /// <returns></returns>
    private static IEnumerable<Assembly> LoadControllerPlugins()
    {
      // One checker instance serves both as a file validator before loading and as the loader's
      // final argument.
      var signatureChecker = new SignCheckerHp();

      var dynamicAssemblyLoader = new DynamicAssemblyLoader(
        new AssemblyLoader(),
        new ExecutableDllFileFinder(),
        new List<DynamicLoading.Interfaces.IAssemblyFileValidator>(){
          new HardcodedFileExcluder(),
          signatureChecker},
        new List<DynamicLoading.Interfaces.ILoadedAssemblyValidator>() 
        {
          new ImplementsInterfaceChecker(typeof(IController))
        },
        signatureChecker);

      return dynamicAssemblyLoader.LoadValidatedAssemblies();
    }

    /// <summary>
    /// Loads HPSSF configuration file.
    /// </summary>
    /// <returns></returns>
    private void LoadHPSSFConfig()
    {
      var config = new XmlDocument();
      // A null resolver keeps LoadXml from fetching external DTDs or entities.
      config.XmlResolver = null;
      var signatureChecker = new SignCheckerHp();
      var hpssfconfigFileFinder = new HPSSFConfigFileFinder();
      
      var dynamicAssemblyLoader = new DynamicAssemblyLoader(
        new AssemblyLoader(),
        hpssfconfigFileFinder,
        new List<DynamicLoading.Interfaces.IAssemblyFileValidator>(){
          new HardcodedFileExcluder(),
          signatureChecker},
        new List<DynamicLoading.Interfaces.ILoadedAssemblyValidator>() 
        {
          //loaded assembly validation is a no-op
         new AcceptAllLoadedAssemblyValidator()
        },
        signatureChecker);

      // Only the first validated assembly is used; if none passes, ConfigFile stays an empty
      // XmlDocument.
      var hpssfconfigAsm = dynamicAssemblyLoader.LoadValidatedAssemblies().ToList().FirstOrDefault();

      // ConfigVersion comes from the first found file's version resource and stays null when the
      // finder returns nothing.
      IEnumerable<string> files = hpssfconfigFileFinder.FindFiles();

      if(files.Count() > 0)
      {
        System.Diagnostics.FileVersionInfo version = System.Diagnostics.FileVersionInfo.GetVersionInfo(files.FirstOrDefault());
        ConfigVersion = version.FileVersion;
      }

      if (hpssfconfigAsm != null)
      {
        foreach (string resourceName in hpssfconfigAsm.GetManifestResourceNames())
        {
          byte[] resData;
          string resType;
          using (System.IO.Stream stream = hpssfconfigAsm.GetManifestResourceStream(resourceName))
          {
            try
            {
              // The reader throws if the stream is not a .resources file, and this call if it lacks
              // the entry; the catch then moves on to the next manifest resource. The first
              // resource that parses as XML wins.
              ResourceReader reader = new ResourceReader(stream);
              reader.GetResourceData("IXVEVO.SupportAssistant.HPSSF_Config", out resType, out resData);

              string unsignedText = String.Empty;
              // Each byte becomes one char in the range 0 to 255, so the data is read as
              // single-byte text, not decoded as UTF-8.
              foreach (byte b in resData)
              {
                unsignedText += (char)b;
              }

              // remove signed characters
              string validXmlText = unsignedText.Substring(unsignedText.IndexOf('<'));

              // Everything before the first '<' is dropped so only markup reaches the parser; text
              // with no '<' makes Substring throw, and the catch moves on.
              config.LoadXml(validXmlText);
              break;
            }
            catch
            {
              continue;
            }
          }
        }
      }

      ConfigFile = config;
    }

    /// <summary>
    /// Derived servers define how serving starts and stops, using the Router and Dispatcher built
    /// above.
    /// </summary>
    public abstract void Start();
    public abstract void Stop();
    #endregion
  }
}
