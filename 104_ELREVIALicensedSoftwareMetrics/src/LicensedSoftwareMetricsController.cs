/*
 * Builds and refreshes the tree-table model of licensed software metrics for one device, and
 * passes device notifications into that model. The constructor registers the controller with the
 * supervisor's notifier, and PresentationLayerDestroyed unregisters it again. Initialize fixes the
 * device guid, creates the model and its traverser, fills the model and hands it to the listener.
 * Every Display and Refill call is ignored unless its guid matches that device. Reading from the
 * device first shows the consumed values and then asks the license collector to read limits, using
 * the license kind the reader reported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ELREVIA.LicensedSoftwareMetrics.Model;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
	internal delegate void GenericControllerNotifyingAction(LicensedSoftwareMetricsController controller);

	[DebuggerDisplay("LicensedSoftwareMetricsController: {_stDeviceName}")]
	internal sealed class LicensedSoftwareMetricsController : ILicensedSoftwareMetricsViewListener
	{
		/// <summary>
		/// Registration happens here, before Initialize has set the device guid or created the
		/// model; PresentationLayerDestroyed must be called to undo it.
		/// </summary>
		internal LicensedSoftwareMetricsController(ILicensedSoftwareMetricsModelListener licensedSoftwareMetricsModelListener)
		{
			_licensedSoftwareMetricsModelListener = licensedSoftwareMetricsModelListener;
			APEnvironment.LicensedSoftwareMetricsSupervisor.ControllerNotifier.RegisterLicensedSoftwareMetricsController(this);
		}

		/// <summary>
		/// Rebuilds the tree only for this controller's device; if the supervisor returns no
		/// provider list, the model is left as it was. Expanded nodes are captured before the clear
		/// and restored afterwards, so the user's expansion survives the rebuild.
		/// </summary>
		internal void Refill(int iProjectHandle, Guid gdDevice)
		{
			if(_gdDevice == gdDevice)
			{
				IEnumerable<ILicensedSoftwareMetricProvider> providers = APEnvironment.LicensedSoftwareMetricsSupervisor.GetLicensedSoftwareMetricProvidersOfDevice(iProjectHandle, gdDevice);
				if(providers != null)
				{
					IEnumerable<string> expandedNodes = _licensedSoftwareMetricsModelListener.GetExpandedNodes();

					_model.ClearRootNodes();

					List<IDisplayableLicensedSoftwareMetricsItem> topLevelItems = new List<IDisplayableLicensedSoftwareMetricsItem>();
					// Top level mixes distinct categories with available providers that have no
					// category; a provider with a category appears under its category node
					// instead.
					topLevelItems.AddRange(DetermineCategories(providers));
					topLevelItems.AddRange(
						(from p1 in providers
						 where p1.Available && (p1.Category == null)
						 select p1)
						);

					// OrderBy is stable, so items with equal SortOrder keep their order here:
					// categories first, then uncategorized providers.
					IEnumerable<IDisplayableLicensedSoftwareMetricsItem> orderedTopLevelItems = 
						from item in topLevelItems
						orderby item.SortOrder
						select item;

					// The full provider list goes along so each category node can pick its own
					// providers from it.
					AddTopLevelItemsToModel(orderedTopLevelItems, providers);

					_licensedSoftwareMetricsModelListener.SetExpandedNodes(expandedNodes);
				}
			}
		}

		internal void DisplayLicenseLimits(Guid gdDevice, DeviceLicenseInfo deviceLicenseInfo)
		{
			if(gdDevice == _gdDevice)
			{
				_model.ApplyLicenseLimits(deviceLicenseInfo);
			}
		}

		/// <summary>
		/// Order matters: consumed values are applied first, then nodes for unknown applications
		/// are added, stale ones removed and all nodes validated, and only then is a change raised
		/// on the top-level nodes.
		/// </summary>
		internal void DisplayConsumedLicenseMetrics(Guid gdDevice, IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
		{
			if(gdDevice == _gdDevice)
			{
				_model.ApplyConsumedLicenseMetrics(metricsOnPlc);

				_model.AddUnknownApplicationNodes(metricsOnPlc);
				_model.RemoveMissingUnknownApplicationNodes(metricsOnPlc);
				_model.ValidateAllNodes(metricsOnPlc);

				_model.RaiseChangedOnAllToplevelNodes();
			}
		}

		internal void ApplicationLanguageModelChanged()
		{
			// Raises a change for every metric node and also for its parent when that is a
			// provider node, so both rows repaint.
			_treeTableNodeTraverserHelper.ProcessAllMetricNodes((parentNode, childNode) =>
			{
				_model.RaiseChanged(parentNode, childNode);
				if(parentNode is LicensedSoftwareMetricProviderNode metricsProviderNode)
				{
					_model.RaiseChanged(metricsProviderNode);
				}
			});
		}

		internal void ApplicationDownloaded(Guid applicationGuid)
		{
			// A download of an application the model does not reference leaves the display
			// untouched.
			if(_model.IsApplicationGuidRelevant(applicationGuid))
			{
				_model.InvalidateAllNodes();
				_model.RaiseChangedOnAllToplevelNodes();
			}
		}

		/// <summary>
		/// Collects the categories of available providers and removes duplicates by Description,
		/// keeping the last one seen. Example: two providers whose categories both read "Motion"
		/// give one entry, holding the second provider's category object.
		/// </summary>
		private IEnumerable<IDisplayableLicensedSoftwareMetricsItem> DetermineCategories(IEnumerable<ILicensedSoftwareMetricProvider> providers)
		{
			Dictionary<string, ILicensedSoftwareMetricsCategory> categoryMap = new Dictionary<string, ILicensedSoftwareMetricsCategory>();

			IEnumerable<ILicensedSoftwareMetricsCategory> availableCategories = 
				from p2 in
					(from p1 in providers
					 where p1.Available && (p1.Category != null)
					 select p1)
				select p2.Category;

			foreach(var category in availableCategories)
			{
				categoryMap[category.Description] = category;
			}

			return categoryMap.Values;
		}

		/// <summary>
		/// Items that are neither a category nor a provider are skipped.
		/// </summary>
		private void AddTopLevelItemsToModel(IEnumerable<IDisplayableLicensedSoftwareMetricsItem> topLevelItems, IEnumerable<ILicensedSoftwareMetricProvider> providers)
		{
			foreach(var item in topLevelItems)
			{
				if(item is ILicensedSoftwareMetricsCategory category)
				{
					_model.AddNode(category, providers);
				}
				else
				{
					ILicensedSoftwareMetricProvider provider = item as ILicensedSoftwareMetricProvider;
					if(provider != null)
					{
						_model.AddNode(provider);
					}
				}
			}
		}

		/// <summary>
		/// When the communication path changes, licenses cached for the device are discarded and
		/// the display is reset to an undefined license kind with no consumed metrics.
		/// </summary>
		private void OnDeviceCommunicationEditor_ActivePathChanged(object sender, EventArgs e)
		{
			APEnvironment.LicensedSoftwareMetricsSupervisor.DeviceLicenseCollector?.DiscardLicensesOfDevice(_gdDevice);
			DisplayLicenseLimits(_gdDevice, new DeviceLicenseInfo(EKindOfLicense.Undefined, null));
			DisplayConsumedLicenseMetrics(_gdDevice, new ApplicationDeviceLicenseMetric[0]);
		}

		#region ILicensedSoftwareMetricsViewListener

		/// <summary>
		/// The model and traverser must exist before Refill, and Refill runs before SetTableModel
		/// so the view receives a filled model. Without a communication editor, no path-change
		/// handling is set up.
		/// </summary>
		public void Initialize(int iProjectHandle, Guid gdDevice, IDeviceCommunicationEditor devCommEd)
		{
			_gdDevice = gdDevice;
			_model = new LicensedSoftwareMetricsTreeTableModel();
			_treeTableNodeTraverserHelper = new TreeTableNodeTraverserHelper(_model);

			Refill(iProjectHandle, gdDevice);
			_licensedSoftwareMetricsModelListener.SetTableModel(_model);

			_devCommEd = devCommEd;
			if(_devCommEd != null)
			{
				_devCommEd.ActivePathChanged += OnDeviceCommunicationEditor_ActivePathChanged;
			}
		}

		public void ReadLicensesFromDevice()
		{
			EKindOfLicense usedLicenseType = EKindOfLicense.Undefined;
			// If no consumption reader is available, metricsOnPlc is null and usedLicenseType
			// stays Undefined; that value is still passed on to the collector.
			IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc = APEnvironment.LicensedSoftwareMetricsSupervisor.LicenseConsumptionReader?.ReadConsumedMetricValues(_gdDevice, out usedLicenseType);
			DisplayConsumedLicenseMetrics(_gdDevice, metricsOnPlc);

			APEnvironment.LicensedSoftwareMetricsSupervisor.DeviceLicenseCollector?.ReadLicensesFromDevice(_gdDevice, usedLicenseType);
		}

		public void PresentationLayerDestroyed()
		{
			if(_devCommEd != null)
			{
				_devCommEd.ActivePathChanged -= OnDeviceCommunicationEditor_ActivePathChanged;
			}

			APEnvironment.LicensedSoftwareMetricsSupervisor.ControllerNotifier.UnregisterLicensedSoftwareMetricsController(this);
		}

		#endregion

		private readonly ILicensedSoftwareMetricsModelListener _licensedSoftwareMetricsModelListener;

		private LicensedSoftwareMetricsTreeTableModel _model;
		private TreeTableNodeTraverserHelper _treeTableNodeTraverserHelper;

		/// <summary>
		/// Device this controller serves; every incoming notification is compared with it.
		/// </summary>
		private Guid _gdDevice;
		private IDeviceCommunicationEditor _devCommEd;
	}
}
