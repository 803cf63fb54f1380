/*
 * Stores a StringAlignment by its enum name so it survives persistence and cloning, and maps it
 * back with a fallback.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PrintEngine
{
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{13692531-2E2D-4ada-B262-2EA3EA44D2DC}")]
    public class SerializableStringAlignment : GenericObject2
    {
        [DefaultSerialization("StringAlignment")]
        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        [StorageVersion("3.3.0.0")]
        private string _stStringAlignment;

        public SerializableStringAlignment() { }
        public SerializableStringAlignment(StringAlignment stringAlignment)
        {
            // For a value that is not a defined member, GetName returns null and that null is
            // stored.
            _stStringAlignment = Enum.GetName(typeof(StringAlignment), stringAlignment);
        }

        public StringAlignment StringAlignment
        {
            get
            {
                try
                {
                    // Matching ignores case, so "center" also gives Center.
                    return (StringAlignment)Enum.Parse(typeof(StringAlignment), _stStringAlignment, true);
                }
                catch
                {
                    // Null or unrecognised text, including the default constructor's unset field,
                    // falls back to Near.
                    return StringAlignment.Near;
                }
            }
        }
    }
}
