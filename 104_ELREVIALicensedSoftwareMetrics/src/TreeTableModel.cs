/*
 * Declares a node-modifying delegate and the callback interface the controller uses to drive the
 * view: handing over the model and saving or restoring expanded nodes as strings.
 */
using System.Collections.Generic;
using ELREVIA.LicensedSoftwareMetrics.Model;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.LicensedSoftwareMetrics
{
	internal delegate void GenericAbstractLicensedSoftwareMetricNodeModifyingAction(AbstractLicensedSoftwareMetricNode node);

	internal interface ILicensedSoftwareMetricsModelListener
	{
		void SetTableModel(LicensedSoftwareMetricsTreeTableModel tableModel);
		/// <summary>
		/// Descriptions returned here are passed back unchanged to SetExpandedNodes after a
		/// rebuild.
		/// </summary>
		IEnumerable<string> GetExpandedNodes();
		void SetExpandedNodes(IEnumerable<string> expandedNodesDescr);
	}
}
