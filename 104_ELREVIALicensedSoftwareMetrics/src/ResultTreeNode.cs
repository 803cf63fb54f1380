using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LicenseManagement;

using ELREVIA.LicensedSoftwareMetrics.Model;

namespace ELREVIA.LicensedSoftwareMetrics
{

	/// <summary>
	/// Abstract superclass of the license metric tree view nodes. All nodes represent/refer to a metric and provide
	/// (interface) members to access the metric's properties. The UI (tree table view) automatically displays this
	/// information accordingly. Please note that some properties of a node may rely on data that are not readily
	/// available and need to be read asynchronously such as the size of a metric on a device. While these properties
	/// are being retrieved, the UI displays an hour glass.
	/// 
	/// The root nodes are defined by _2 sublasses (<code>LicensedSoftwareMetricCategory</code> and
	/// <code>LicensedSoftwareMetricProvider</code>. Child nodes are defined by occurences of
	/// <code>LicensedSoftwareMetricNode</code> and associated with a root node via a <code>LicensedSoftwareMetricProvider</code>
	/// (typically the metric provider defines the root node).
	/// </summary>
	internal abstract class AbstractLicensedSoftwareMetricNode
	{
		protected readonly LicensedSoftwareMetricsTreeTableModel _model;
		protected List<ITreeTableNode> _childNodes;

		// Define nodes' column indices of the LSM tree table.
		protected const int COLIDX_METRIC             = 0;
		protected const int COLIDX_SIZE               = 1;
		protected const int COLIDX_SIZE_LICENSE_LIMIT = 2;
		protected const int COLIDX_SIZE_ON_DEVICE     = 3;
		protected const int COLIDX_USAGE              = 4;

		protected AbstractLicensedSoftwareMetricNode (LicensedSoftwareMetricsTreeTableModel model, ILicensedSoftwareMetricProvider lsmProvider)
		{
			_model = model;
			LicensedSoftwareMetricProvider = lsmProvider;
		}

		protected List<ITreeTableNode> CreateChildNodes (LicensedSoftwareMetricsTreeTableModel model,
			ILicensedSoftwareMetricProvider lsmProvider, IEnumerable<ILicensedSoftwareMetric> metrics,
			ITreeTableNode parent)
		{
			var childNodes = new List<ITreeTableNode> ();
			// A null or empty metric list yields an empty child list, never null, so ChildCount
			// stays valid.
			if (null != metrics && metrics.Any ())
			{
				// Create a node instance for each metric of the specified provider.
				childNodes.AddRange (
					metrics.Select (lsm => new LicensedSoftwareMetricNode (model, lsmProvider, lsm, parent)));
			}
			return childNodes;
		}

		protected string CombineSizeWithUnit (long lSize, string stUnit)
		{
			// "N0" adds group separators for the current culture and no decimals. For example,
			// 12345 with the unit "KB" becomes "12,345 KB" under an English culture.
			var stSize = lSize.ToString ("N0");
			return string.IsNullOrEmpty (stUnit) ? stSize : stSize + " " + stUnit;
		}

		/// <summary>
		/// Flag indicating whether size values shown by this node are up to date.
		/// The top-level concept to determine this information is in the following order:
		/// 1) Is this metric category relevant for device size metrics (e.g. preferences)
		/// 2) Generated code on device up to date
		/// The individual metric is responsible to supply this information because it has
		/// (knowledge about the) information to figure this out.
		/// </summary>
		internal bool IsSizeOnDeviceUpToDate { set; get; }

		/// <summary>
		/// Define whether size on device retrieval is supported for the metrics shown provided by this tree table node.
		/// </summary>
		internal bool IsSizeOnDeviceSupported { set; get; }

		internal ILicensedSoftwareMetricProvider LicensedSoftwareMetricProvider { get; }

		internal void AddChildNode (ITreeTableNode child)
		{
			// Add a child node to the end of the children list.
			_childNodes.Add (child);

			// Set "parent" property of child node accordingly.
			var node = child as AbstractLicensedSoftwareMetricNode;
			if (null != node)
			{
				// The parent is set only on nodes of this hierarchy. Other ITreeTableNode
				// implementations are added without it.
				node.Parent = this as ITreeTableNode;
			}
		}

		internal void RemoveChildNode (LicensedSoftwareMetricNode child)
		{
			// The index must be read before the child is removed, because afterwards IndexOf
			// returns -1 and the removal notification would carry a wrong position.
			var nIndex = GetIndex (child);

			_childNodes.Remove (child);

			_model.RaiseRemoved (this as ITreeTableNode, nIndex, child);
		}

		#region ITreeTableNode implementation (partially just throwing "no implementation" exceptions)

		public bool IsEditable (int nColumnIndex)
		{
			// Nothing is editable here.
			return false;
		}

		public void SetValue (int nColumnIndex, object value)
		{
			throw new InvalidOperationException ("This node is read-only.");
		}

		public void SwapChildren (int nIndex1, int nIndex2)
		{
			// Reordering children is not supported on any node, so every call fails.
			throw new ArgumentOutOfRangeException (nameof (nIndex1));
		}

		public bool HasChildren => 0 < ChildCount;

		public int ChildCount => _childNodes.Count;

		public ITreeTableNode GetChild (int nIndex)
		{
			// An index that is out of range returns null instead of throwing, and the traversal
			// relies on this by skipping null children.
			return (0 <= nIndex && nIndex < ChildCount) ? _childNodes[nIndex] : null;
		}

		public int GetIndex (ITreeTableNode node)
		{
			return _childNodes.IndexOf (node);
		}

		public ITreeTableNode Parent { get; internal set; }

		#endregion

		/// <summary>
		/// Only the device-size column can be stale, because it depends on data read
		/// asynchronously. All other columns are always current.
		/// </summary>
		internal virtual bool IsUpToDate (int nColumnIndex)
		{
			// If column is any other column than metric sizes on device...
			if (COLIDX_SIZE_ON_DEVICE != nColumnIndex) return true;

			// ...else, delegate to internal "knowledge" whether size data is up to date.
			return IsSizeOnDeviceUpToDate;
		}

		internal abstract void ApplyLicenseLimits (DeviceLicenseInfo deviceLicenseInfo);

		internal abstract void ApplyConsumedLicenseMetrics (IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc);
	}

	/// <summary>
	/// Implement a tree table node that serves as category for applications,
	/// device/firmware and libraries (metric providers); the node is of type <code>LicensedSoftwareMetricCategory</code>.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay ("LicensedSoftwareMetricCategoryNode: {NodeLabel}")]
	internal class LicensedSoftwareMetricCategoryNode : AbstractLicensedSoftwareMetricNode, ITreeTableNode, IExpansionPreservableTreeTableNode
	{
		readonly Image _image;
		readonly ILicensedSoftwareMetricsCategory _category;

		internal LicensedSoftwareMetricCategoryNode (LicensedSoftwareMetricsTreeTableModel model,
			ILicensedSoftwareMetricsCategory category, IEnumerable<ILicensedSoftwareMetricProvider> providers)
			: base (model, null)
		{
			// Create child nodes.
			_childNodes = CreateChildNodes (model, category, providers);

			// Set up "type" configuration: type icon, name and long description (tool tip).

			var icon = null == category.Icon ? Utils.GetIcon ("Empty") : category.Icon;
			// The icon is converted to a bitmap once here, because the cell data expects an Image.
			_image = Bitmap.FromHicon (icon.Handle);

			_category = category;
			NodeLabel = category.Description;
		}

		/// <summary>
		/// Return the child nodes of this category node which are all of type <code>LicensedSoftwareMetricProviderNode</code>.
		/// </summary>
		internal IEnumerable<LicensedSoftwareMetricProviderNode> ChildNodes => _childNodes.Select (
			(node) => node as LicensedSoftwareMetricProviderNode);

		private List<ITreeTableNode> CreateChildNodes (LicensedSoftwareMetricsTreeTableModel model,
			ILicensedSoftwareMetricsCategory category, IEnumerable<ILicensedSoftwareMetricProvider> providers)
		{
			var childNodes = new List<ITreeTableNode> ();

			// Providers are matched to this category by description text, not by reference.
			// Unavailable providers and providers without a category are left out, and the
			// remaining ones are ordered by SortOrder.
			childNodes.AddRange (providers.Where (p1 => p1.Available && null != p1.Category
				&& p1.Category.Description == category.Description).OrderBy (p2 => p2.SortOrder).
				Select (p3 => new LicensedSoftwareMetricProviderNode (model, p3)));

			return childNodes;
		}

		#region ITreeTableNode implementation

		public object GetValue (int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_METRIC:
					return new IconLabelTreeTableViewCellData (_image, _category.Description);

				case COLIDX_SIZE:
				case COLIDX_SIZE_ON_DEVICE:
				case COLIDX_USAGE:
				case COLIDX_SIZE_LICENSE_LIMIT:
					return string.Empty;

				default:
					throw new ArgumentOutOfRangeException (nameof (nColumnIndex));
			}
		}

		public bool Ready => true;

		public string NodeLabel { get; private set; }

		#endregion

		/// <summary>
		/// Category rows show no sizes, so they never need the busy indicator.
		/// </summary>
		internal override bool IsUpToDate (int nColumnIndex)
		{
			// Nothing to do here; always report "up to date"
			return true;
		}
		internal override void ApplyLicenseLimits (DeviceLicenseInfo deviceLicenseInfo)
		{
			// Nothing to do here; just eat this notification.
		}

		internal override void ApplyConsumedLicenseMetrics (IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
		{
			// Nothing to do here; just eat this notification.
		}
	}

	/// <summary>
	/// Implement a <code>LicensedSoftwareMetricProviderNode</code> that refers to a metric provider. The metric
	/// provider node is a root node which also defines child nodes (of type <code>LicensedSoftwareMetricNode</code>)
	/// that correspond to the consumed metrics 'members' of the provider. The provider node is added to the tree table
	/// model's collection of <code>_rootNodes</code> (from which it is read out to update the UI).
	/// </summary>
	[System.Diagnostics.DebuggerDisplay ("LicensedSoftwareMetricProviderNode: {NodeLabel}")]
	internal class LicensedSoftwareMetricProviderNode :
		AbstractLicensedSoftwareMetricNode, ITreeTableNode2, ITreeTableNode, IExpansionPreservableTreeTableNode
	{
		/// <summary>
		/// UInt32.MaxValue is reserved as the "no limit" marker in _uiFeatureMap. It is set for a
		/// full licence or when no licence entry matches the product code, so it never counts as a
		/// real quantity.
		/// </summary>
		const uint UNLIMITED = UInt32.MaxValue;
		readonly Image _image;
		readonly Image _imageEmpty;
		uint? _uiFeatureMap;
		readonly ILicensedSoftwareMetricProvider2 _lsmProvider2;
		string _stLicenseOnDeviceNotSupported;

		internal LicensedSoftwareMetricProviderNode (LicensedSoftwareMetricsTreeTableModel model,
			ILicensedSoftwareMetricProvider lsmProvider)
			: base (model, lsmProvider)
		{
			_lsmProvider2 = lsmProvider as ILicensedSoftwareMetricProvider2;
			_childNodes = CreateChildNodes (model, lsmProvider, lsmProvider.Metrics, this);

			// Set up "type" configuration: type icon, name and long description (tool tip).

			var icon = null == lsmProvider.Icon ? Utils.GetIcon ("Empty") : lsmProvider.Icon;
			_image = Bitmap.FromHicon (icon.Handle);

			var iconEmpty = Utils.GetIcon ("Empty");
			_imageEmpty = Bitmap.FromHicon (iconEmpty.Handle);
		}

		private bool IsUnlimited => _uiFeatureMap.HasValue && UNLIMITED == _uiFeatureMap.Value;

		private object GetLicenseLimit ()
		{
			if (null == _lsmProvider2)
				return string.Empty;

			if (_uiFeatureMap.HasValue)
				return IsUnlimited
					? Strings.Unlimited
					: (long) (_uiFeatureMap.Value * _lsmProvider2.ConversionFactor);

			return Strings.NotApplicable;
		}

		private object GetSizeOnDevice ()
		{
			// The "not supported" text takes precedence over any sizes the child nodes may still
			// hold.
			if (!string.IsNullOrEmpty (_stLicenseOnDeviceNotSupported))
				return _stLicenseOnDeviceNotSupported;

			var licensedSoftwareMetricNodes = _childNodes.OfType<LicensedSoftwareMetricNode>().
				Where (lsmNode => lsmNode.MetricSizeOnDevice.HasValue);

			// Only children whose device size is known are summed. Unknown sizes are left out
			// instead of being counted as zero.
			if (licensedSoftwareMetricNodes.Any ())
			{
				// Sum on all child node's sizes.
				return licensedSoftwareMetricNodes.Sum (lsmNode => (long) lsmNode.MetricSizeOnDevice.Value);
			}

			return 0;
		}

		#region ITreeTableNode implementation

		public object GetValue (int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_METRIC:
					return new IconLabelTreeTableViewCellData (_image, LicensedSoftwareMetricProvider.Description);

				case COLIDX_SIZE:
					return new IconLabelTreeTableViewCellData (_imageEmpty,
						CombineSizeWithUnit ((long) LicensedSoftwareMetricProvider.Size, LicensedSoftwareMetricProvider.Unit));

				case COLIDX_SIZE_ON_DEVICE:
					var sizeOnDevice = GetSizeOnDevice ();
					if (sizeOnDevice is long)
						return CombineSizeWithUnit ((long) sizeOnDevice, LicensedSoftwareMetricProvider.Unit);

					// Without provider licence support, any non-numeric size is replaced by "not
					// yet supported".
					return null == _lsmProvider2 ? Strings.NotYetSupported : sizeOnDevice;

				case COLIDX_USAGE:
					var licenseLimitPct = GetLicenseLimit ();

					sizeOnDevice = GetSizeOnDevice ();

					// A percentage is computed only when both values are numbers and the limit is
					// non-zero. "Unlimited", "n/a" or an unsupported size give an empty cell, and
					// a zero limit would otherwise divide by zero. For example, 512 on the device
					// against a limit of 2048 gives "25.00 %".
					if (licenseLimitPct is long && sizeOnDevice is long && 0 != (long) licenseLimitPct)
					{
						var dUsagePct = (Convert.ToDouble (sizeOnDevice) * 100) / Convert.ToDouble (licenseLimitPct);

						return dUsagePct.ToString ("F", System.Globalization.CultureInfo.CurrentCulture) + " %";
					}
					return string.Empty;
					
				case COLIDX_SIZE_LICENSE_LIMIT:
					var licenseLimit = GetLicenseLimit ();

					if (licenseLimit is long)
						return CombineSizeWithUnit ((long) licenseLimit, LicensedSoftwareMetricProvider.Unit);

					// Without provider licence support, the limit column shows "not yet supported"
					// instead of the provider's empty string.
					return null == _lsmProvider2 ? Strings.NotYetSupported : licenseLimit;

				default:
					throw new ArgumentOutOfRangeException (nameof (nColumnIndex));
			}
		}

		/// <summary>
		/// Implement the <code>ITreeTableNode2</code>-specific <code>GetToolTipText</code> which returns the
		/// cell-specific tool tip (an empty string means that no tool tip is offered).
		/// </summary>
		public string GetToolTipText (int nColumnIndex)
		{
			// The raw feature map is shown only when it is a real limit and its unit differs from
			// the displayed unit, so the user can see the value before conversion.
			if (COLIDX_SIZE_LICENSE_LIMIT == nColumnIndex && null != _lsmProvider2 && _uiFeatureMap.HasValue &&
				!IsUnlimited && !LicensedSoftwareMetricProvider.Unit.Equals (_lsmProvider2.UnitLicenseLimit))
			{
				// Show original license feature map value with description of its unit.
				return $"{_uiFeatureMap.Value} {_lsmProvider2.UnitLicenseLimit}";
			}

			// The size tooltip is delegated to the provider. The false argument is passed through
			// unchanged.
			if (COLIDX_SIZE == nColumnIndex && null != _lsmProvider2)
			{
				return _lsmProvider2.GetMetricSizeToolTipText (false);
			}

			if (COLIDX_SIZE_ON_DEVICE == nColumnIndex && !IsSizeOnDeviceUpToDate)
			{
				return Strings.SizeOnDeviceNotUpToDateHint;
			}

			return string.Empty;
		}

		public bool Ready => true;

		public string NodeLabel => LicensedSoftwareMetricProvider.Description;

		#endregion

		internal override bool IsUpToDate (int nColumnIndex)
		{
			// If column is any other column than metric sizes on device...
			if (COLIDX_SIZE_ON_DEVICE != nColumnIndex) return true;

			// ...else, delegate to base class (internal "knowledge" whether size data is up to date).
			return base.IsUpToDate (nColumnIndex);
		}

		internal override void ApplyLicenseLimits (DeviceLicenseInfo deviceLicenseInfo)
		{
			// If the license on the device is the "full" license, set a flag which indicates that
			// no metric violates a potential quantity limit.
			if (EKindOfLicense.Full == deviceLicenseInfo.KindOfLicense)
			{
				// A full licence overrides every per-product entry, and the licence list is not
				// consulted.
				_uiFeatureMap = UNLIMITED;
				_model.RaiseChanged (this);
				return;
			}

			// Without any license available, guess nothing and leave metric licenses empty.
			if (null == deviceLicenseInfo.Licenses)
			{
				// Without licence entries, the limit stays unknown and is shown as "n/a" instead
				// of being guessed.
				_uiFeatureMap = null;
				return;
			}

			// If this provider supports license verification...
			if (null != _lsmProvider2)
			{
				// Lookup the license info entries that are related to this product code, sort by feature map
				// and return the largest feature map value in case multiple entries (due to different quantity
				// limits exist).
				var licenseInfo = deviceLicenseInfo.Licenses.
					Where (li => li.ProductCode == _lsmProvider2.ProductCode).OrderBy (li => li.FeatureMap).LastOrDefault ();

				if (null == licenseInfo)
				{
					// If no entry is found, no limit shall apply.
					_uiFeatureMap = UNLIMITED;
				}
				else
				{
					// ...else, cache the feature map value for this provider.
					_uiFeatureMap = licenseInfo.FeatureMap;
				}
				// The change is raised only for providers that support licences. Other providers
				// keep an empty limit and need no repaint.
				_model.RaiseChanged (this);
			}
		}

		internal override void ApplyConsumedLicenseMetrics (IEnumerable<ApplicationDeviceLicenseMetric> metricsOnPlc)
		{
			// One ConsumedMetricValuesNotSupported entry anywhere in the list is enough to mark
			// the device size as unsupported. Otherwise the marker is cleared, and the size is
			// again summed from the child nodes.
			_stLicenseOnDeviceNotSupported = metricsOnPlc.OfType<ConsumedMetricValuesNotSupported> ().Any ()
					? Strings.NotSupported
					: null;
		}
	}

	/// <summary>
	/// Implement a generic helper which traverses the tree table model via the interface-defined
	/// <code>GetChild()</code>, <code>ChildCount</code> and <code>HasChildren</code> members of the
	/// declared <code>ITreeTableNode</code> implementation classes
	/// (e.g. <code>LicensedSoftwareMetricCategory</code> and <code>LicensedSoftwareMetricProvider</code>).
	/// Along the way, the traverser allows to perform actions on the roots and the child nodes.
	/// </summary>
	internal sealed class TreeTableNodeTraverserHelper
	{
		private readonly LicensedSoftwareMetricsTreeTableModel _model;

		#region Declare horribly ugly generic node traverser helper delegates

		// A generic metric 'root' node action having a tree table node as an argument (which is always a
		// LicensedSoftwareMetricsProvider node instance), needed for the generic node traverser.
		internal delegate void GenericRootNodeAction (LicensedSoftwareMetricProviderNode rootNode);

		// A generic application 'child' node action, needed for the generic node traverser
		internal delegate void GenericMetricNodeAction (ITreeTableNode parentNode, LicensedSoftwareMetricNode childNode);

		// Defines the actual generic metric node traverser function which uses the 2 delegates above.
		private delegate void GenericNodeTraversalDelegate (GenericRootNodeAction rootNodeAction,
			GenericMetricNodeAction appNodeAction);

		#endregion

		internal TreeTableNodeTraverserHelper (LicensedSoftwareMetricsTreeTableModel model)
		{
			_model = model;
		}

		/// <summary>
		/// Iterate over all metric nodes of the model, starting with the provider (root) nodes (including all child
		/// category nodes) following down to the metric nodes. Perform the provided action on each metric node.
		/// </summary>
		/// <param name="action">The action to be performed on each metric node.</param>
		internal void ProcessAllMetricNodes (GenericMetricNodeAction action)
		{
			// Ensure that all tree operations are made in main thread.
			APEnvironment.Engine.InvokeInPrimaryThread (new GenericNodeTraversalDelegate (GenericNodeTraversal),
				new object[] { null, action }, true);
		}

		/// <summary>
		/// Traverse all provider root nodes and the provider nodes of all category root nodes.
		/// For each provider node, invoke the root node action and then the child node action on all of its
		/// metric nodes (e.g. LicensedSoftwareMetricNode).
		/// </summary>
		private void GenericNodeTraversal (GenericRootNodeAction rootNodeAction, GenericMetricNodeAction childNodeAction)
		{
			// Don't you dare dereference a null model pointer here!
			if (null == _model) return;

			var providerRootNodes = _model.ProviderRootNodes;
			var categoryRootNodes = _model.CategoryRootNodes;

			try
			{
				// BeginUpdate and EndUpdate are paired through finally, so the view resumes
				// painting even if a node action throws.
				_model.TreeTableView?.BeginUpdate ();

				foreach (var rootNode in providerRootNodes)
				{
					rootNodeAction?.Invoke(rootNode);

					GenericChildNodeTraversal (rootNode, childNodeAction);
				}

				foreach (var categoryNode in categoryRootNodes)
				{
					foreach (var childNode in categoryNode.ChildNodes)
					{
						// Provider nodes below a category receive the same root action as
						// top-level providers, so each provider is handled exactly once.
						rootNodeAction?.Invoke(childNode);

						GenericChildNodeTraversal (childNode, childNodeAction);
					}
				}
			}
			finally
			{
				_model.TreeTableView?.EndUpdate ();
			}
		}

		/// <summary>
		/// For each child node of the specified parent node that is a <code>LicensedSoftwareMetricNode</code>,
		/// invoke the child node action and recursively invoke this method for that node.
		/// </summary>
		/// <param name="parentNode">The parent node to be processed. Only children of this node are treated.</param>
		/// <param name="childNodeAction">An action performed on each metric node including its model.</param>
		private void GenericChildNodeTraversal (ITreeTableNode parentNode, GenericMetricNodeAction childNodeAction)
		{
			// Don't traverse children if no action has been supplied
			if (null == childNodeAction || !parentNode.HasChildren) return;

			// The count is read once before the loop. GetChild returns null for an index that is
			// out of range, and such a slot is skipped.
			var childNodeCount = parentNode.ChildCount;
			for (var i = 0; i < childNodeCount; i++)
			{
				// Children that are not metric nodes are neither acted on nor descended into.
				var childNode = parentNode.GetChild (i) as LicensedSoftwareMetricNode;
				if (null == childNode) continue;

				// Invoke an action for that node.
				childNodeAction (parentNode, childNode);

				// Recurse into the child node.
				GenericChildNodeTraversal (childNode, childNodeAction);
			}
		}
	}
}
