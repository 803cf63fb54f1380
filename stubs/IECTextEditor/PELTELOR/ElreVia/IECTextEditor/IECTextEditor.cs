// Stand-in half of the host's IEC text editor plug-in (type IECTextEditor): compiled into part 178 beside its files,
// a plain replacement so the part compiles and runs; not the real host.
using System.Windows.Forms;
using _3SO = PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// The members of the editor that part 178's files subscribe or call and do not hold: the
    /// double click on a watch box, and the theme colours that the newer slice (part 129) uses.
    /// </summary>
    public partial class IECTextEditor
    {
        readonly ThemeHelper _themeHelper = new ThemeHelper();

        internal ThemeHelper ThemeHelper
        {
            get { return _themeHelper; }
        }

        /// <summary>
        /// A double click on a watch box asks for a value to prepare for it (the change/force value
        /// service); the value is kept as the watch's prepared value.
        /// </summary>
        private void OnMouseDoubleClick( object sender, MouseEventArgs e )
        {
            WatchBox wb = GetWatchBox( e.X, e.Y );
            if( wb == null || wb.OnlineVarRef == null || wb.VarRef == null || wb.VarRef.WatchExpression == null )
                return;
            _3SO.IChangeForceValueService cfs = APEnvironment.TryCreateChangeForceValueService();
            if( cfs == null )
                return;
            object oPreparedValue = wb.OnlineVarRef.PreparedValue;
            if( ChangeForceValueServiceInvoke( cfs, wb.VarRef.WatchExpression.ToString(), wb.VarRef.WatchExpression.Type, wb.GetValueString(), ref oPreparedValue, wb.OnlineVarRef.Forced, wb.VarRef.ApplicationGuid ) )
                wb.OnlineVarRef.PreparedValue = oPreparedValue;
        }

        /// <summary>
        /// The online view of the newer host that shows the watch list of the instance as a tree (the runtime
        /// patches of part 284 hook it): the stand-in shows the editor's own online view.
        /// </summary>
        private void AdaptOnlineMode_Hierarchical()
        {
            AdaptOnlineMode();
        }
    }
}
