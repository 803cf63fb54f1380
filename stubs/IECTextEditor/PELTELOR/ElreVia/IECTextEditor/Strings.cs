// Stand-in half of the host's IEC text editor plug-in (type Strings): compiled into part 178 beside its files,
// a plain replacement so the part compiles and runs; not the real host.
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>The texts of the editor, from Strings.resx (embedded as PELTELOR.ElreVia.IECTextEditor.Strings.resources).</summary>
    internal class Strings
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager("PELTELOR.ElreVia.IECTextEditor.Strings", typeof(Strings).Assembly);
                return s_resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>Tool tip line of an enumeration value: {0} the value, {1} the raw value it stands for.</summary>
        internal static string EnumValueRepresentsRawValue
        {
            get { return ResourceManager.GetString("EnumValueRepresentsRawValue", Culture); }
        }
    }
}
