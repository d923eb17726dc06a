// Stand-in for the protector's runtime: the code that the obfuscator injected into the library
// and that is not part of this source tree (its hidden-string pool under several names, its
// resource accessors and its start-up hooks). It decodes nothing: every hidden string is
// string.Empty and every hidden Boolean gate is false, whatever the number. The non-string
// helpers do their real work with the framework.
using System.Reflection;
using System.Security.Cryptography;

namespace oBd
{
    internal static class YBA
    {
        internal static string lby(int id) { return string.Empty; }

        internal static bool Ubc(int id) { return false; }

        internal static byte[] Mbh(byte[] data)
        {
            using (var md5 = MD5.Create()) return md5.ComputeHash(data);
        }

        internal static SymmetricAlgorithm MbI() { return Rijndael.Create(); }

        internal static string RbG(Assembly assembly) { return assembly.Location; }
    }
}

namespace StringPool
{
    internal static class ResourceStrings
    {
        internal static string TvA(int id) { return oBd.YBA.lby(id); }
        internal static string GetString(int id) { return oBd.YBA.lby(id); }
        internal static bool Qvo(int id) { return oBd.YBA.Ubc(id); }
    }
}

namespace Hashing
{
    internal static class ResourceStrings
    {
        internal static string QuITZc9km(int id) { return oBd.YBA.lby(id); }
        internal static bool irOXIcP9Y(int id) { return oBd.YBA.Ubc(id); }
    }
}

namespace Nautilus.Properties
{
    internal static class Resources
    {
        internal static string ocB() { return string.Empty; }
        internal static string lAw() { return string.Empty; }
        internal static string mAX() { return string.Empty; }
        internal static string UAS() { return string.Empty; }
    }
}

namespace EBU
{
    internal static class TBZ
    {
        internal static void SLV0fFIsptsZtjvFft17() { }
    }
}

namespace Startup
{
    internal static class Bootstrap
    {
        internal static void Initialize() { }
    }
}

namespace zS
{
    internal static class wy0
    {
        internal static string sM9() { return string.Empty; }
    }
}
