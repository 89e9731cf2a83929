/*
 * Seams for finding, pre-checking, loading and post-checking plug-in assemblies, which
 * DynamicAssemblyLoader combines.
 */
using System.Collections.Generic;
using System.Reflection;

namespace IXVEVO.SSF.WebService.DynamicLoading.Interfaces
{
    public interface IAssemblyLoader
    {
        Assembly Load(string path);
    }

    public interface IAssemblyFileFinder
    {
        IEnumerable<string> FindFiles();
    }

    public interface IAssemblyFileValidator
    {
        bool IsValid(string path);
    }

    public interface ILoadedAssemblyValidator
    {
        bool IsValid(Assembly assembly);
    }
}
