// Missing vendor code (ALDARIO.Utilities.Icons), written for part 086: the icons of the ALDARIO plug-ins.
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

        static Icon Blank()
        {
            using (var bitmap = new Bitmap(16, 16))
                return Icon.FromHandle(bitmap.GetHicon());
        }
    }
}
