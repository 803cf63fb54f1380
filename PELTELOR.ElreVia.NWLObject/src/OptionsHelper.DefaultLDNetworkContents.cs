// Written for this build: the part of the plug-in's editor options (OptionsHelper) that its LD factory names and that
// was not shipped: the values of the option "DefaultLDContent" (what a new LD network holds).
namespace PELTELOR.ElreVia.NWLObject
{
    internal abstract partial class OptionsHelper
    {
        /// <summary>The values of <see cref="DefaultLDNetworkContent"/>.</summary>
        internal enum DefaultLDNetworkContents
        {
            /// <summary>An empty network.</summary>
            Empty = 0,
            /// <summary>A contact and a coil with placeholder operands.</summary>
            Placeholders = 1,
            /// <summary>A box with placeholder type, instance and inputs.</summary>
            BoxPlaceholders = 2
        }
    }
}
