/*
 * Turns the finder's paths into loaded assemblies that pass two stages of checks. Each path first
 * goes through every file validator without being loaded. Only then is it loaded and checked by
 * every loaded-assembly validator and, last, by the signature checker. A rejection or an exception
 * from a validator or the loader skips and logs just that path, so one bad file does not end the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService.DynamicLoading.Interfaces;

namespace IXVEVO.SSF.WebService.DynamicLoading
{
    /// <summary>
    /// Loads the found files that every file validator accepts, and keeps the loaded assemblies that
    /// every loaded validator and then the signature checker accept.
    /// </summary>
    public class DynamicAssemblyLoader
    {
        private readonly IAssemblyLoader _loader;
        private readonly IAssemblyFileFinder _finder;
        private readonly List<IAssemblyFileValidator> _fileValidators;
        private readonly List<ILoadedAssemblyValidator> _loadedValidators;
        private readonly ILoadedAssemblyValidator _signatureChecker;

        public DynamicAssemblyLoader(IAssemblyLoader loader, IAssemblyFileFinder finder,
            List<IAssemblyFileValidator> fileValidators, List<ILoadedAssemblyValidator> loadedValidators,
            ILoadedAssemblyValidator signatureChecker)
        {
            _loader = loader;
            _finder = finder;
            _fileValidators = fileValidators;
            _loadedValidators = loadedValidators;
            _signatureChecker = signatureChecker;
        }

        public IEnumerable<Assembly> LoadValidatedAssemblies()
        {
            var assemblies = new List<Assembly>();
            foreach (string path in _finder.FindFiles())
            {
                try
                {
                    // All stops at the first validator that rejects the file, and an empty list
                    // passes every file.
                    if (!_fileValidators.All(v => v.IsValid(path)))
                    {
                        DebugLog.LogDebugMessage(String.Format("Skipped assembly file '{0}'.", path), DebugLog.IndentType.Indent);
                        continue;
                    }
                    Assembly assembly = _loader.Load(path);
                    // The signature checker runs only when every other loaded validator accepts. A
                    // rejected assembly has already been loaded by LoadFrom; it is simply left out
                    // of the result.
                    if (_loadedValidators.All(v => v.IsValid(assembly)) && _signatureChecker.IsValid(assembly))
                    {
                        assemblies.Add(assembly);
                    }
                    else
                    {
                        DebugLog.LogDebugMessage(String.Format("Skipped loaded assembly '{0}'.", path), DebugLog.IndentType.Indent);
                    }
                }
                catch (Exception ex)
                {
                    // The message is logged, not rethrown, and the loop moves on to the next path.
                    DebugLog.LogDebugMessage(String.Format("Could not load assembly '{0}': {1}", path, ex.Message), DebugLog.IndentType.Indent);
                }
            }
            return assemblies;
        }
    }
}
