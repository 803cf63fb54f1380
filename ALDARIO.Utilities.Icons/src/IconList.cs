// Missing vendor code (ALDARIO.Utilities.Icons), written for parts 086, 107 and 127: the icons of the ALDARIO plug-ins.
using System.Drawing;

namespace ALDARIO.Utilities.Icons
{
    /// <summary>The icons of the ALDARIO plug-ins. The pictures are not in the repository: each is a blank 16x16 placeholder.</summary>
    public static class IconList
    {
        static Icon _update;

        /// <summary>The icon of the update command.</summary>
        public static Icon Update
        {
            get { return _update ?? (_update = Blank()); }
        }

        static Icon _aldarioPassword;

        /// <summary>The icon of the licence info command.</summary>
        public static Icon ALDARIO_Password
        {
            get { return _aldarioPassword ?? (_aldarioPassword = Blank()); }
        }

        static Icon _elreviaDevice;

        /// <summary>The icon of a device.</summary>
        public static Icon ELREVIA_Device
        {
            get { return _elreviaDevice ?? (_elreviaDevice = Blank()); }
        }

        static Icon _aldarioHsp5;

        /// <summary>The icon of the HSP5 device categories.</summary>
        public static Icon ALDARIO_HSP5
        {
            get { return _aldarioHsp5 ?? (_aldarioHsp5 = Blank()); }
        }

        static Icon _aldarioOverlay;

        /// <summary>The icon of the ALDARIO device category.</summary>
        public static Icon ALDARIO_Overlay
        {
            get { return _aldarioOverlay ?? (_aldarioOverlay = Blank()); }
        }

        static Icon Blank()
        {
            using (var bitmap = new Bitmap(16, 16))
                return Icon.FromHandle(bitmap.GetHicon());
        }
    }
}
