// Stand-in of the host (IDE core) type ViewControls: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Members of every view (the stand-in's views are controls), as extension members so that the many implementers need not add them.</summary>
    public static class ViewControls
    {
        extension(IView view)
        {
            /// <summary>The control of the view (a stand-in view is its own control), or null.</summary>
            public Control Control
            {
                get { return view as Control; }
            }

            /// <summary>The caption of the view: the view's own Caption where it has one (the host view's member), else the text of its control.</summary>
            public string Caption
            {
                get { return view.GetType().GetProperty("Caption", typeof(string))?.GetValue(view) as string ?? (view as Control)?.Text; }
            }

            /// <summary>The panes of a view: the controls it is made of (the stand-in's views are controls).</summary>
            public Control[] Panes
            {
                get
                {
                    Control control = view as Control;
                    return control == null ? new Control[0] : control.Controls.Cast<Control>().ToArray();
                }
            }

            /// <summary>
            /// The selection in the view's editor (position: line id and offset combined): the view's own
            /// GetSelection(out long, out int) when it has one, else none (0, 0).
            /// </summary>
            public void GetSelection(out long nPosition, out int nLength)
            {
                nPosition = 0;
                nLength = 0;
                System.Reflection.MethodInfo get = view.GetType().GetMethod("GetSelection", new[] { typeof(long).MakeByRefType(), typeof(int).MakeByRefType() });
                if (get != null)
                {
                    object[] args = { 0L, 0 };
                    get.Invoke(view, args);
                    nPosition = (long)args[0];
                    nLength = (int)args[1];
                }
            }
        }
    }
}
