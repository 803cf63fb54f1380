// Written for this build: part of the script driver (part 234) that its callers use but that was not shipped.
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    /// <summary>The versioning side ("svn") of an object outside any working copy: it is not versioned, and offers nothing else.</summary>
    internal sealed class UnversionedObject : IProvidesIsVersioned
    {
        internal static readonly UnversionedObject SINGLETON = new UnversionedObject();

        UnversionedObject()
        {
        }

        public bool is_versioned => false;
    }
}
