// Missing vendor code (MemoryConsumption.Resources: the part's strings), written for this build with only the strings
// that part 195 uses; not the vendor's own file. The texts are in Strings.resx beside it.
using System.Globalization;
using System.Resources;

namespace MemoryConsumption.Resources
{
    internal static class Strings
    {
        static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("MemoryConsumption.Resources.Strings", typeof(Strings).Assembly);
                return _resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>The information message posted on the target device after code generation.</summary>
        internal static string CompileMessage
        {
            get { return ResourceManager.GetString("CompileMessage", Culture); }
        }
    }
}
