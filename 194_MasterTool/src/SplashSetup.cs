/*
 * Plain holder grouping a splash icon, a title and the factory that creates the splash.
 */
using System.Drawing;

namespace MasterTool
{
    class SplashSetup
    {
        public Icon Icon { get; set; }
        public string Title { get; set; }
        public ISplashFactory Factory { get; set; }

    }
}
