using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.SSF.WebService.DynamicLoading.Interfaces;

namespace IXVEVO.SSF.WebService.DynamicLoading.Concrete
{
    /// <summary>
    /// Finds the DLLs in the executable's folder, which is the controller folder.
    /// </summary>
    public class ExecutableDllFileFinder : IAssemblyFileFinder
    {
        public IEnumerable<string> FindFiles()
        {
            return Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll");
        }
    }

    /// <summary>
    /// Finds the config assembly in the executable's folder, or nothing when it is not there.
    /// </summary>
    public class HPSSFConfigFileFinder : IAssemblyFileFinder
    {
        private const string ConfigFileName = "HPSSF_Config.dll";

        public IEnumerable<string> FindFiles()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName);
            return File.Exists(path) ? new[] { path } : new string[0];
        }
    }
}
