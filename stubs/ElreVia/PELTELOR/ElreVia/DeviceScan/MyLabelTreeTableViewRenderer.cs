// Stand-in of the host (IDE core) type MyLabelTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>The renderer of the scan dialog's text columns: the values as plain text.</summary>
    public class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        static readonly MyLabelTreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false);

        public MyLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        /// <summary>The renderer the dialog's columns are made with.</summary>
        public static new ITreeTableViewRenderer NormalString
        {
            get { return s_normalString; }
        }
    }
}
