using System;

namespace CardholderData
{   
    /// <summary>
    /// Specifies a specific version (or versions) of the parent product that the attributed member is compatible with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    internal sealed class SupportedVersionsAttribute : Attribute
    {
        /// <summary>
        /// Holds the array passed to the constructor as is; GetVersions hands out that same array,
        /// so a caller's edits show in later calls.
        /// </summary>
        private int[] _versions;
        public SupportedVersionsAttribute(params int[] versions)
        {
            this.SetVersions(versions);
        }

        public int[] GetVersions()
        {
            return this._versions;
        }

        private void SetVersions(int[] versions) { this._versions = versions; }
    }
}
