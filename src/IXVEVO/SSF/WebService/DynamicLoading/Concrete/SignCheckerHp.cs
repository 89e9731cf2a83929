using System;
using System.Linq;
using System.Reflection;
using IXVEVO.SSF.WebService.DynamicLoading.Interfaces;

namespace IXVEVO.SSF.WebService.DynamicLoading.Concrete
{
    /// <summary>
    /// Accepts only assemblies signed with the key of this library: their public key token must
    /// equal the library's own.
    /// </summary>
    public class SignCheckerHp : IAssemblyFileValidator, ILoadedAssemblyValidator
    {
        private static readonly byte[] ExpectedToken = typeof(SignCheckerHp).Assembly.GetName().GetPublicKeyToken();

        public bool IsValid(string path)
        {
            try
            {
                return HasExpectedToken(AssemblyName.GetAssemblyName(path));
            }
            catch (Exception)
            {
                // Not an assembly, or not readable.
                return false;
            }
        }

        public bool IsValid(Assembly assembly)
        {
            return HasExpectedToken(assembly.GetName());
        }

        private static bool HasExpectedToken(AssemblyName name)
        {
            byte[] token = name.GetPublicKeyToken();
            return token != null && token.Length > 0 && token.SequenceEqual(ExpectedToken);
        }
    }
}
