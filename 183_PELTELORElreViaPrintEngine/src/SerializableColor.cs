/*
 * Stores a System.Drawing.Color as four separate integer channels so it can be persisted and
 * cloned field by field, and rebuilds the Color on request.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PrintEngine
{
    [TypeGuid("{7A723DDA-3F9A-4ae7-8EE2-83807DC02BAE}")]
    [StorageVersion("3.3.0.0")]
    public class SerializableColor : GenericObject2
    {
        [DefaultSerialization("R")]
        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        [StorageVersion("3.3.0.0")]
        private int _r;

        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        [DefaultSerialization("G")]
        [StorageVersion("3.3.0.0")]
        private int _g;

        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        [DefaultSerialization("B")]
        [StorageVersion("3.3.0.0")]
        private int _b;

        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("A")]
        [DefaultDuplication(DuplicationMethod.ContainerUniqueClone)]
        private int _a;

        /// <summary>
        /// Leaves every channel at 0, so Color yields fully transparent black (A=0).
        /// </summary>
        public SerializableColor() { }
        public SerializableColor(System.Drawing.Color color)
        {
            _r = color.R;
            _g = color.G;
            _b = color.B;
            _a = color.A;
        }

        public System.Drawing.Color Color
        {
            get
            {
                // FromArgb rejects any channel outside 0..255. Values copied from a Color always
                // fit, e.g. R=255, G=128, B=0, A=255 rebuilds opaque orange.
                return System.Drawing.Color.FromArgb(_a, _r, _g, _b);
            }
        }
    }
}
