/*
 * Builds a five-column tree table of licensed software metrics whose roots are category and
 * provider nodes, and pushes license limits and device-reported metrics down into every node.
 * Nearly every operation goes through a depth-first walk that starts at the Sentinel's children
 * and runs a delegate on each node before visiting that node's children. Device metrics drive
 * three passes: nodes are added under matching provider nodes for applications that are on the
 * device but not in the tree, unknown-application nodes whose application has left the device are
 * removed, and each node's device-size flags are set or cleared. Change, structure-change, insert
 * and remove notifications go out through the base model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.ImageProvider;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;

using ELREVIA.LicensedSoftwareMetrics.Model;

namespace ELREVIA.LicensedSoftwareMetrics
{
	public class LicensedSoftwareMetricsTreeTableModel : AbstractTreeTableModel
	{
		internal LicensedSoftwareMetricsTreeTableModel()
		{
			// Columns are added in the order Metric, Size, Size license limit, Size on device,
			// Usage. The first two use the icon-label renderer and the rest use the plain label
			// renderer. Size and Size on device use the multi-line text box editor.
			this.UnderlyingModel.AddColumn(Strings.ColumnMetric, HorizontalAlignment.Left, DisableSupportingIconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.ColumnSize, HorizontalAlignment.Right, DisableSupportingIconLabelTreeTableViewRenderer.NormalString, MultiLineTextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.ColumnSizeLicenseLimit, HorizontalAlignment.Right, DisableSupportingLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.ColumnSizeOnDevice, HorizontalAlignment.Right, DisableSupportingLabelTreeTableViewRenderer.NormalString, MultiLineTextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.ColumnUsage, HorizontalAlignment.Right, DisableSupportingLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		internal TreeTableView TreeTableView { get; set; }

		internal void ClearRootNodes()
		{
			this.UnderlyingModel.ClearRootNodes();
		}

		/// <summary>
		/// Processes the all nodes.
		/// </summary>
		/// <param name="action">Delegate <tt>GenericAbstractLicensedSoftwareMetricNodeModifyingAction</tt>Delegate</param>
		private void ProcessAllNodes(GenericAbstractLicensedSoftwareMetricNodeModifyingAction action)
		{
			// The root count is read once, so the walk expects actions not to add or remove root
			// nodes. Roots that are not AbstractLicensedSoftwareMetricNode are skipped together
			// with their whole subtrees.
			int iCountNodes = this.Sentinel.ChildCount;
			for (int i = 0; i < iCountNodes; i++)
			{
				AbstractLicensedSoftwareMetricNode rootNode = this.Sentinel.GetChild(i) as AbstractLicensedSoftwareMetricNode;
				if (rootNode != null)
				{
					ProcessAllNodes(rootNode, action);
				}
			}
		}

		/// <summary>
		/// Processes the all nodes.
		/// </summary>
		/// <param name="rootNode">The root node.</param>
		/// <param name="action">The action.</param>
		private void ProcessAllNodes(AbstractLicensedSoftwareMetricNode rootNode, GenericAbstractLicensedSoftwareMetricNodeModifyingAction action)
		{
			// Pre-order: the action runs before the children are counted, so children the action
			// adds to this node are visited too.
			action(rootNode);
			int iCountChildren = rootNode.ChildCount;
			for (int i = 0; i < iCountChildren; i++)
			{
				AbstractLicensedSoftwareMetricNode childNode = rootNode.GetChild(i) as AbstractLicensedSoftwareMetricNode;
				if (childNode != null)
				{
					ProcessAllNodes(childNode, action);
				}
			}
		}
		
		internal void ApplyLicenseLimits(DeviceLicenseInfo deviceLicenseInfo)
		{
			// Every node in the tree receives the same license info object.
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) => 
				{
					node.ApplyLicenseLimits(deviceLicenseInfo);
				});
		}
		
		internal void ApplyConsumedLicenseMetrics(IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
		{
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) => 
				{
					node.ApplyConsumedLicenseMetrics(metricsOnPlc);
				});
		}
		
		/// <summary>
		/// Collects AffectedApplication from every LicensedSoftwareMetricNode. Duplicates collapse
		/// into one entry, and a null name is kept as a null entry.
		/// </summary>
		internal HashSet<string> DetermineAllApplicationNodes()
		{
			HashSet<string> hsApplicationNames = new HashSet<string>();
			
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) => 
			                     {
			                     	LicensedSoftwareMetricNode lsmNode = node as LicensedSoftwareMetricNode;
			                     	if (lsmNode != null)
			                     	{
			                     		hsApplicationNames.Add(lsmNode.AffectedApplication);
			                     	}
			                     });
			return hsApplicationNames;
		}
		
		private IEnumerable<DeviceLicenseMetricAndApplication> DetermineUnknownApplicationsMetrics(IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc, HashSet<string> hsApplicationNames)
		{
			// Flattens the device metrics into one entry per metric for each application missing
			// from the tree. For example, if app A is in the tree with 2 metrics and app B is not
			// with 3 metrics, the result is 3 entries, all tagged B. ToList makes metricsOnPlc
			// enumerate once here.
			List<DeviceLicenseMetricAndApplication> unknownMetricsOnPlc =
				metricsOnPlc.Where(adlm => !hsApplicationNames.Contains(adlm.ApplicationName))
					.SelectMany(adlm => adlm.Metrics.Select(metric => new DeviceLicenseMetricAndApplication(metric, adlm.ApplicationName)))
					.ToList();
			return unknownMetricsOnPlc;
		}
		
		internal void AddUnknownApplicationNodes(IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
		{
			var applicationList = this.DetermineAllApplicationNodes();
			var unknownApplicationsMetrics = DetermineUnknownApplicationsMetrics(metricsOnPlc, applicationList);
			
			// Children are collected during the walk and added only after it ends. This keeps the
			// walk from visiting the new nodes and avoids changing the tree while it is being
			// traversed.
			var dictCreateChildren = new Dictionary<LicensedSoftwareMetricProviderNode, DeviceLicenseMetricAndApplication[]>();
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) => 
			                     {
			                     	var providerNode = node as LicensedSoftwareMetricProviderNode;
			                     	var lsmProvider2 = providerNode?.LicensedSoftwareMetricProvider as ILicensedSoftwareMetricProvider2;
			                     	if (lsmProvider2 != null)
			                     	{
			                     		// Only providers exposing ILicensedSoftwareMetricProvider2
			                     		// get unknown nodes, and only for entries whose
			                     		// ProductCode equals the provider's code. A provider with
			                     		// no matching entries gets an empty array and gains no
			                     		// children.
			                     		dictCreateChildren[providerNode] = unknownApplicationsMetrics
			                     			.Where(dlma => (dlma.ProductCode == lsmProvider2.ProductCode))
			                     			.ToArray();
			                     	}
			                     });
			foreach (var kvp in dictCreateChildren)
			{
				var lsmProvider2 = kvp.Key.LicensedSoftwareMetricProvider as ILicensedSoftwareMetricProvider2;
				if (lsmProvider2 != null)
				{
					foreach (var dlma in kvp.Value.Where(dlma => (dlma.ProductCode == lsmProvider2.ProductCode)))
					{
						var newNode = new UnknownLicensedSoftwareMetricNode(this, lsmProvider2, dlma, kvp.Key);
						// The event index is taken from ChildCount before the add, which is the
						// slot the node occupies if AddChildNode appends it. For example, a
						// provider with 2 children reports index 2.
						var args = new TreeTableModelEventArgs(kvp.Key, kvp.Key.ChildCount, newNode);
						kvp.Key.AddChildNode(newNode);
						this.RaiseInserted(args);
					}
				}
			}
		}
		
		internal void RemoveMissingUnknownApplicationNodes(IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
		{
			// The set holds the name of every application the device reported, including ones
			// already represented in the tree.
			HashSet<string> hsApplicationsOnDevice = new HashSet<string>();
			foreach (string appName in metricsOnPlc.Select(adlm => (adlm.ApplicationName)))
			{
				hsApplicationsOnDevice.Add(appName);
			}
			
			Dictionary<UnknownLicensedSoftwareMetricNode, AbstractLicensedSoftwareMetricNode> dictRemoveChildren = new Dictionary<UnknownLicensedSoftwareMetricNode, AbstractLicensedSoftwareMetricNode>();
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) => 
			                     {
			                     	UnknownLicensedSoftwareMetricNode unknownNode = node as UnknownLicensedSoftwareMetricNode;
			                     	// Unknown nodes with a null AffectedApplication are never
			                     	// selected for removal.
			                     	if ((unknownNode != null) && (unknownNode.AffectedApplication != null))
			                     	{
			                     		if (!hsApplicationsOnDevice.Contains(unknownNode.AffectedApplication))
			                     		{
			                     			// Removal is deferred until after the walk so that no
			                     			// child list shrinks while the walk is still indexing
			                     			// into it.
			                     			dictRemoveChildren[unknownNode] = node.Parent as AbstractLicensedSoftwareMetricNode;
			                     		}
			                     	}
			                     });
			foreach (var kvp in dictRemoveChildren)
			{
				var parentNode = kvp.Value;
				var unknownNode = kvp.Key;
				
				// A node whose parent is not an AbstractLicensedSoftwareMetricNode stays in place.
				if (parentNode != null)
				{
					parentNode.RemoveChildNode(unknownNode);
				}
			}
		}
		
		internal void ValidateAllNodes(IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
		{
			// "Supported" is false if any entry is the ConsumedMetricValuesNotSupported marker,
			// and "available" is false only for an empty sequence. An empty input gives supported
			// true and available false. An input holding only the marker gives available true and
			// supported false.
			bool bConsumedLicenseMetricsSupported = !metricsOnPlc.OfType<ConsumedMetricValuesNotSupported>().Any();
			bool bConsumedLicenseMetricsAvailable = metricsOnPlc.Any();
			
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) => 
			                     {
			                     	node.IsSizeOnDeviceUpToDate = bConsumedLicenseMetricsAvailable;
			                     	node.IsSizeOnDeviceSupported = bConsumedLicenseMetricsSupported;
			                     });
		}
		
		internal void InvalidateAllNodes()
		{
			// Only nodes whose device size is supported are marked stale; unsupported nodes keep
			// their current up-to-date flag.
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) =>
			                     {
			                     	if (node.IsSizeOnDeviceSupported)
			                     	{
			                     		node.IsSizeOnDeviceUpToDate = false;
			                     	}
			                     });
		}
		
		internal void RaiseChangedOnAllToplevelNodes()
		{
			// Every node is visited, but events are raised only for provider nodes. Each event
			// names the Sentinel as the parent and uses the node's index within it.
			this.ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) =>
			                     {
			                     	LicensedSoftwareMetricProviderNode lsmProviderNode = node as LicensedSoftwareMetricProviderNode;
			                     
			                     	if (lsmProviderNode != null)
			                     	{
			                     		int index = this.Sentinel.GetIndex(lsmProviderNode);
			                     		this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, index, lsmProviderNode));
			                     	}
			                     });
		}

		internal bool IsApplicationGuidRelevant(Guid applicationGuid)
		{
			bool bApplicationGuidIsRelevant = false;
			// The walk does not stop at the first match. The result is true if any
			// LicensedSoftwareMetricNode has an ObjectGuid equal to applicationGuid.
			ProcessAllNodes((AbstractLicensedSoftwareMetricNode node) =>
			                {
			                	LicensedSoftwareMetricNode lsmNode = node as LicensedSoftwareMetricNode;
			                	if ((lsmNode != null) && (applicationGuid == lsmNode.ObjectGuid))
			                	{
			                		bApplicationGuidIsRelevant = true;
			                	}
			                });
			return bApplicationGuidIsRelevant;
		}
		
		internal void AddNode(ILicensedSoftwareMetricsCategory category, IEnumerable<ILicensedSoftwareMetricProvider> providers)
		{
			// The category node receives this model along with the category and its providers, and
			// is added as a root.
			base.UnderlyingModel.AddRootNode(new LicensedSoftwareMetricCategoryNode(this, category, providers));
		}

		internal void AddNode(ILicensedSoftwareMetricProvider lsmProvider)
		{
			LicensedSoftwareMetricProviderNode node = new LicensedSoftwareMetricProviderNode(this, lsmProvider);
			base.UnderlyingModel.AddRootNode(node);
		}
		
		internal void RaiseChanged(LicensedSoftwareMetricProviderNode node)
		{
			// The index is looked up among the Sentinel's direct children, which matches providers
			// added as roots through AddNode.
			this.RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, this.Sentinel.GetIndex(node), node));
		}
		internal void RaiseChanged(ITreeTableNode parentNode, ITreeTableNode childNode)
		{
			// The index is computed at call time, so childNode must currently be a child of
			// parentNode.
			this.RaiseChanged(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(childNode), childNode));
		}

		internal void RaiseStructureChanged(ITreeTableNode parentNode, ITreeTableNode childNode)
		{
			this.RaiseStructureChanged(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(childNode), childNode));
		}
		
		/// <summary>
		/// The index is passed in explicitly because once the child has been removed, it can no
		/// longer be found in its parent through GetIndex.
		/// </summary>
		internal void RaiseRemoved(ITreeTableNode parentNode, int iIndexChildNode, ITreeTableNode childNode)
		{
			this.RaiseRemoved(new TreeTableModelEventArgs(parentNode, iIndexChildNode, childNode));
		}
		
		internal IEnumerable<LicensedSoftwareMetricProviderNode> ProviderRootNodes
		{
			get
			{
				// The getter is lazy and re-runs on each enumeration, yielding only provider nodes
				// that sit directly under the Sentinel. Providers nested inside categories are not
				// yielded.
				int iCountNodes = this.Sentinel.ChildCount;
				for (int i = 0; i < iCountNodes; i++)
				{
					LicensedSoftwareMetricProviderNode node = this.Sentinel.GetChild(i) as LicensedSoftwareMetricProviderNode;
					if (node != null)
					{
						yield return node;
					}
				}
			}
		}
		
		internal IEnumerable<LicensedSoftwareMetricCategoryNode> CategoryRootNodes
		{
			get
			{
				// Like ProviderRootNodes, this yields only category nodes directly under the
				// Sentinel, re-reading the children on each enumeration.
				int iCountNodes = this.Sentinel.ChildCount;
				for (int i = 0; i < iCountNodes; i++)
				{
					LicensedSoftwareMetricCategoryNode node = this.Sentinel.GetChild(i) as LicensedSoftwareMetricCategoryNode;
					if (node != null)
					{
						yield return node;
					}
				}
			}
		}
	}
}
