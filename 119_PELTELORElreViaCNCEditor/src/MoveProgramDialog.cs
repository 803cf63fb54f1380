/*
 * Asks for an offset on X, Y and Z and on axes A1 to A5, each entered with seven decimal places.
 * The offset is handed out as a PosInfo through Translation.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CNCEditor
{
    [AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_move_program.htm")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_move_program.htm")]
    public partial class MoveProgramDialog : Form
    {
        public MoveProgramDialog()
        {
            InitializeComponent();
        }

		public PosInfo Translation
		{
            get
            {
				// The decimals are cast to double and the remaining slots are filled with zero.
				// The aux flags mark X, Y and Z as set.
				return new PosInfo(
                    (double)m_nudX.Value,
                    (double)m_nudY.Value,
                    (double)m_nudZ.Value,
                    0,
                    0,
                    0,
                    (double)m_nudA1.Value,
                    (double)m_nudA2.Value,
                    (double)m_nudA3.Value,
                    (double)m_nudA4.Value,
                    (double)m_nudA5.Value,
                    0,
					(ushort)(IPosInfo.AUXDATA.aaux_setxx | IPosInfo.AUXDATA.aaux_setyy | IPosInfo.AUXDATA.aaux_setzz));
            }
		}
    }
}
