/*
 * Loads an assembly from a path with Assembly.LoadFrom, behind the IAssemblyLoader seam.
 */
using System.Reflection;
using IXVEVO.SSF.WebService.DynamicLoading.Interfaces;

namespace IXVEVO.SSF.WebService.DynamicLoading.Concrete
{
    public class AssemblyLoader : IAssemblyLoader
    {
        public Assembly Load(string path)
        {
            return Assembly.LoadFrom(path);
        }
    }
}
