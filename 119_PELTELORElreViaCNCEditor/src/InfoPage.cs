/*
 * Shows a read-only summary of a CNC program: its name, version and line count and, when the
 * program can be interpolated, its object count, path length and run time. The constructor fills
 * everything once through UpdateFromObject, which rebuilds the program's queue and passes it to
 * InterpolatePath. Any error found on the way replaces the results with its message. The program
 * source is kept so the generate code button can later show its declaration code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.CNCEditor
{
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_info.htm")]
	[AssociatedOnlineHelpTopic("core.CNCEditor.Editor.chm::/cnc_info.htm")]
    public partial class InfoPage : Form
    {
		/// <summary>
		/// Set by UpdateFromObject and read by m_btGenCode_Click.
		/// </summary>
		private ICNCProgramSource m_cnc = null;
		
		public InfoPage(ICNCProgramSource cnc)
		{
			InitializeComponent();

			string stProgramName = cnc.MasterObject.MetaObject.Name;
			Text = string.Format(Strings.Info_Name, stProgramName);

			UpdateFromObject(cnc);
		}

		private static double PathLength(List<IGeoInfo> queue)
		{
			double len = 0;
			foreach (IGeoInfo gi in queue)
			{
				len += gi.LENGTH;
			}
			return len;
		}

        /// <summary>
        /// The result values stay at zero unless the IEC variables are set, rebuilding the queue
        /// yields no ERROR message, and no FBException is thrown. The first ERROR message found is
        /// the one shown.
        /// </summary>
        private void UpdateFromObject(ICNCProgramSource cnc)
        {
			m_cnc = cnc;

			IMetaObject metaObject = cnc.MasterObject.MetaObject;
            ICNCSettings settings = cnc.MasterObject.Settings;

            m_tbProgramName.Text = metaObject.Name;
			m_tbVersion.Text = Common.CNCVersionToUse(cnc.MasterObject).ToString();
			m_tbProgramLines.Text = cnc.NumberOfLines.ToString();
			
			string stError = "";
			double dDuration = 0;
			double dLen = 0;
			int nObjects = 0;
			ICNCProperty Configcncprop = CNCProperty.GetCNCPropertyToRead(metaObject);

			if (!Common.AreIECVarsSet(cnc.MasterObject))
			{
				stError = Strings.Info_VariablesError;
			}
			else
			{
				IEnumerable<IFBConfigData> configs = settings.PathPreprocessors;
				try
				{
					IFBAccess fbacc = settings.Access;
					foreach (ICNCMessage msg in cnc.RebuildQueue())
					{
						if (msg.Severity == CNCMessageSeverity.ERROR)
						{
							stError = msg.Text;
							break;
						}
					}
					if (stError == "")
					{
						dDuration = InterpolatePath(
							fbacc, cnc.Queue, configs, Configcncprop.QueueSize, 
							settings.IPOTimeMikros, settings.IPOVelMode, settings.IPOJerkMax,
							out dLen, out nObjects);
					}
				}
				catch (FBException ex)
				{
					stError = ex.Message;
				}
			}

			// Only one group is visible at a time: either the results with the generate code
			// button, or the error text.
			if (stError == "")
			{
				m_labelError.Hide();
				m_tbError.Hide();
				m_labelDuration.Show();
				m_tbDuration.Show();
				m_btGenCode.Show();

				m_tbPathObjects.Text = nObjects.ToString();
				m_tbPathLength.Text = dLen.ToString();
				m_tbDuration.Text = dDuration.ToString();
			}
			else
			{
				m_tbError.Text = stError;
				m_labelError.Show();
				m_tbError.Show();
				m_labelDuration.Hide();
				m_tbDuration.Hide();
				m_btGenCode.Hide();
			}
       }

		/// <summary>
		/// Counts the interpolator's output cycles. The path length comes from the last output, and
		/// the object count is read only after the enumeration ends. For example, 2500 cycles at
		/// 4000 microseconds give 10 seconds. An empty enumeration gives zero for all three values.
		/// </summary>
		private double InterpolatePath(
			IFBAccess acc, IEnumerable<IGeoInfo> queue, IEnumerable<IFBConfigData> cfgs, int iQueueCapacity,
			long lIPOTimeMikros, IpoVelocityMode velMode, double dJerkMax, 
			out double dPathLen, out int nNumObjects)
		{
			long iCycles = 0;
			IpoOut? ipoLast = null;
			IpoResults ipoQ = IpoUtils.Enu(acc, queue, cfgs, iQueueCapacity, lIPOTimeMikros, velMode, dJerkMax);
			foreach (IpoOut p in ipoQ)
			{
				iCycles++;
				ipoLast = p;
			}
			if (ipoLast != null)
			{
				IpoOut p = (IpoOut)ipoLast;
				dPathLen = p.len;
				nNumObjects = ipoQ.NumGeoInfos;
			}
			else
			{
				dPathLen = 0;
				nNumObjects = 0;
			}
			double seconds = iCycles * (lIPOTimeMikros * 0.000001);
			return seconds;
        }

		private void m_btOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
		
		private void m_btGenCode_Click(object sender, EventArgs e)
		{
			string stGenCode = m_cnc.MasterObject.GetDeclarationCode();
			using (GeneratedCode dlg = new GeneratedCode(stGenCode))
			{
				dlg.ShowDialog();
			}
		}
    }
}
