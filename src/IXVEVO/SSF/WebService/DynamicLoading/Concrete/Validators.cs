using System;
using System.IO;
using System.Linq;
using System.Reflection;
using IXVEVO.SSF.WebService.DynamicLoading.Interfaces;

namespace IXVEVO.SSF.WebService.DynamicLoading.Concrete
{
    /// <summary>
    /// Refuses the files of a fixed list: the library itself, which SsfServer adds as the built-in
    /// controller assembly.
    /// </summary>
    public class HardcodedFileExcluder : IAssemblyFileValidator
    {
        private static readonly string[] ExcludedFileNames = { "IXVEVO.SSF.WebService.dll" };

        public bool IsValid(string path)
        {
            string fileName = Path.GetFileName(path);
            return !ExcludedFileNames.Any(x => string.Equals(x, fileName, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Accepts an assembly that holds a non-abstract type implementing the interface.
    /// </summary>
    public class ImplementsInterfaceChecker : ILoadedAssemblyValidator
    {
        private readonly Type _interfaceType;

        public ImplementsInterfaceChecker(Type interfaceType)
        {
            _interfaceType = interfaceType;
        }

        public bool IsValid(Assembly assembly)
        {
            return assembly.GetTypes().Any(t => !t.IsAbstract && _interfaceType.IsAssignableFrom(t));
        }
    }

    public class AcceptAllLoadedAssemblyValidator : ILoadedAssemblyValidator
    {
        public bool IsValid(Assembly assembly)
        {
            return true;
        }
    }
}
