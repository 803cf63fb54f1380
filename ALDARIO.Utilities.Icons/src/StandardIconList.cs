// Missing vendor code (ALDARIO.Utilities.Icons), written for part 091's parameter-list editor: the pictures of the standard edit commands (blank placeholders: the pictures are not in the repository).
using System.Drawing;

namespace ALDARIO.Utilities.Icons
{
    public static class StandardIconList
    {
        static Image Blank() { return new Bitmap(16, 16); }

        static Image _paste, _cut, _delete, _print, _copy;

        public static Image Paste { get { return _paste ?? (_paste = Blank()); } }
        public static Image Cut { get { return _cut ?? (_cut = Blank()); } }
        public static Image Delete { get { return _delete ?? (_delete = Blank()); } }
        public static Image Print { get { return _print ?? (_print = Blank()); } }
        public static Image Copy { get { return _copy ?? (_copy = Blank()); } }
    }
}
