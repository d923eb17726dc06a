/*
 * Internal enum of three resource locations, Inbuilt, ExternalAssembly and HDD, with implicit
 * values 0, 1 and 2.
 */
using System.Reflection;

namespace Storage
{
    internal enum ResourceLocation
    {
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        Inbuilt,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        ExternalAssembly,
        [Obfuscation(Exclude = true, StripAfterObfuscation = false)]
        HDD
    }
}
