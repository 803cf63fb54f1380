// Missing resource class of this part (not shipped), written for this build: the splash backgrounds, blank pictures.
using System.Drawing;

namespace MasterTool.Properties
{
    internal static class Resources
    {
        public static Bitmap SplashScreen_2013_revb => Blank(Color.FromArgb(32, 48, 80));
        public static Bitmap SplashScreenWeldera => Blank(Color.White);

        static Bitmap Blank(Color color)
        {
            var bitmap = new Bitmap(600, 350);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }
    }
}
