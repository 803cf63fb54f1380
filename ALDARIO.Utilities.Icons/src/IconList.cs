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

        static Icon _aLDARIO_Device_NotAvailable;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon ALDARIO_Device_NotAvailable
        {
            get { return _aLDARIO_Device_NotAvailable ?? (_aLDARIO_Device_NotAvailable = Blank()); }
        }

        static Icon _aLDARIO_Download;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon ALDARIO_Download
        {
            get { return _aLDARIO_Download ?? (_aLDARIO_Download = Blank()); }
        }

        static Icon _aLDARIO_Parameterlist;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon ALDARIO_Parameterlist
        {
            get { return _aLDARIO_Parameterlist ?? (_aLDARIO_Parameterlist = Blank()); }
        }

        static Icon _aLDARIO_Parameterlist_Add;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon ALDARIO_Parameterlist_Add
        {
            get { return _aLDARIO_Parameterlist_Add ?? (_aLDARIO_Parameterlist_Add = Blank()); }
        }

        static Icon _aLDARIO_Parameterlist_Small;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon ALDARIO_Parameterlist_Small
        {
            get { return _aLDARIO_Parameterlist_Small ?? (_aLDARIO_Parameterlist_Small = Blank()); }
        }

        static Icon _aLDARIO_Parameterlist_search;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon ALDARIO_Parameterlist_search
        {
            get { return _aLDARIO_Parameterlist_search ?? (_aLDARIO_Parameterlist_search = Blank()); }
        }

        static Icon _aLDARIO_Upload;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon ALDARIO_Upload
        {
            get { return _aLDARIO_Upload ?? (_aLDARIO_Upload = Blank()); }
        }

        static Icon _copy;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon Copy
        {
            get { return _copy ?? (_copy = Blank()); }
        }

        static Icon _cut;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon Cut
        {
            get { return _cut ?? (_cut = Blank()); }
        }

        static Icon _delete;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon Delete
        {
            get { return _delete ?? (_delete = Blank()); }
        }

        static Icon _paste;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon Paste
        {
            get { return _paste ?? (_paste = Blank()); }
        }

        static Icon _print;

        /// <summary>Written for part 091 (parameter lists): blank placeholder.</summary>
        public static Icon Print
        {
            get { return _print ?? (_print = Blank()); }
        }

        static Icon Blank()
        {
            using (var bitmap = new Bitmap(16, 16))
                return Icon.FromHandle(bitmap.GetHicon());
        }
    }
}
