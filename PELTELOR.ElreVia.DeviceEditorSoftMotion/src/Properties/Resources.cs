// Written for this build: 027's picture resources (its generated Resources.Designer.cs and pictures were not shipped); each
// picture is a blank placeholder icon.
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion.Properties
{
    using System.Drawing;

    /// <exclude/>
    internal static class Resources
    {
        internal static Icon Application => Blank();
        internal static Icon AxisGroupObject => Blank();
        internal static Icon Error => Blank();
        internal static Icon SoftMotion => Blank();

        static Icon Blank()
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceEditorSoftMotion.Properties.Blank.ico"))
                return new Icon(stream);
        }
    }
}
