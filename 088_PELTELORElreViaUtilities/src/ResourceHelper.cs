/*
 * Loads cursors, icons, bitmaps and image strips embedded as manifest resources in the assembly
 * that defines a given type. The public overloads forward to two protected workers. These can make
 * every pixel of the color found at a chosen point transparent before the image is returned.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
    public class ResourceHelper
    {
        public static Cursor LoadCursor(Type assemblyType, string cursorName)
        {
            // GetManifestResourceStream returns null for an unknown name, so cursorName must match
            // the embedded resource's full manifest name exactly.
            Cursor cursor = new Cursor(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(cursorName));
            return cursor;
         }

        public static Icon LoadIcon(Type assemblyType, string iconName)
        {
            Icon icon = new Icon(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(iconName));
            return icon;
        }

        public static Icon LoadIcon(Type assemblyType, string iconName, Size iconSize)
        {
            // Loads the icon as stored first, then asks the Icon constructor for the version
            // closest to iconSize.
            Icon icon = new Icon(ResourceHelper.LoadIcon(assemblyType, iconName), iconSize);
            return icon;
        }

        public static Bitmap LoadBitmap(Type assemblyType, string imageName)
        {
            // The point is ignored here because makeTransparent is false.
            Bitmap bitmap = ResourceHelper.LoadBitmap(assemblyType, imageName, false, new Point(0, 0));
            return bitmap;
        }

        public static Bitmap LoadBitmap(Type assemblyType, string imageName, Point transparentPixel)
        {
            Bitmap bitmap = ResourceHelper.LoadBitmap(assemblyType, imageName, true, transparentPixel);
            return bitmap;
        }

        public static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize)
        {
            ImageList bitmapStrip = ResourceHelper.LoadBitmapStrip(assemblyType, imageName, imageSize, false, new Point(0, 0));
            return bitmapStrip;
        }

        public static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize, Point transparentPixel)
        {
            ImageList bitmapStrip = ResourceHelper.LoadBitmapStrip(assemblyType, imageName, imageSize, true, transparentPixel);
            return bitmapStrip;
        }

        protected static Bitmap LoadBitmap(Type assemblyType, string imageName, bool makeTransparent, Point transparentPixel)
        {
            Bitmap image = new Bitmap(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(imageName));

            if (makeTransparent == true)
            {
                // Every pixel matching the color at transparentPixel becomes transparent, e.g. the
                // top-left color with (0, 0). The point must lie inside the image.
                Color transparentColor = image.GetPixel(transparentPixel.X, transparentPixel.Y);
                image.MakeTransparent(transparentColor);
            }

            return image;
        }

        protected static ImageList LoadBitmapStrip(Type assemblyType, string imageName, Size imageSize, bool makeTransparent, Point transparentPixel)
        {
            ImageList bitmapStrip = new ImageList();
            bitmapStrip.ImageSize = imageSize;

            Bitmap image = new Bitmap(Assembly.GetAssembly(assemblyType).GetManifestResourceStream(imageName));

            if (makeTransparent == true)
            {
                Color transparentColor = image.GetPixel(transparentPixel.X, transparentPixel.Y);
                image.MakeTransparent(transparentColor);
            }

            // AddStrip cuts the bitmap into images of ImageSize width, so ImageSize has to be set
            // first and the bitmap width must be a multiple of imageSize.Width.
            bitmapStrip.Images.AddStrip(image);

            return bitmapStrip;
        }
    }
}
