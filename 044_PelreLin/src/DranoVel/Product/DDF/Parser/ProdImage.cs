/*
 * Holds three WPF BitmapImage views of a product as public fields; nothing here loads them.
 */
#region Using Directives

using System.Windows.Media.Imaging;

#endregion

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    public class ProdImage
    {
        public BitmapImage SchematicView;
        public BitmapImage FrontView;
        public BitmapImage SideView;
    }
}
