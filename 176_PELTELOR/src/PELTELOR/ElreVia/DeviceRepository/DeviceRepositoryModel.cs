/*
 * Builds and maintains a tree-table of device descriptions from the device repository for a device
 * catalogue view. The constructor fixes the settings and columns, then calls Refill. Refill
 * gathers devices from one source, from all devices, or from every source. It runs them through
 * the allow-list, factory, version-match and outdated filters, optionally keeps only the newest
 * version of each device, and passes each survivor to AddDeviceNodes. AddDeviceNodes places the
 * device under family, category or subcategory group nodes, creating parents first, and records
 * every node in caches keyed by identification, category, family and subcategory name.
 * RemoveDeviceNodes reverses this and prunes group nodes left empty, keeping the caches in step
 * with the tree.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A device appears as one DeviceDescriptionNode for each group it falls into, or once as a
	/// root node; group nodes are shared between devices.
	/// </summary>
	class DeviceRepositoryModel : AbstractTreeTableModel
	{
		#region Constants
		/// <summary>
		/// Shared comparer used by Sort for the whole tree.
		/// </summary>
		private static readonly DeviceRepositoryNodeComparer COMPARER = new DeviceRepositoryNodeComparer();

		/// <summary>
		/// The constructor adds columns in the order Name, Vendor, Version, Location, and the last
		/// two are optional. Indices 2 and 3 therefore match these constants only when both
		/// optional columns are present; without the Version column, Location sits at index 2.
		/// </summary>
		public static readonly int COLIDX_NAME = 0;
		public static readonly int COLIDX_VENDOR = 1;
        public static readonly int COLIDX_VERSION = 2;
        public static readonly int COLIDX_SOURCE = 3;

		/// <summary>
		/// Icons are loaded once from embedded resources when the class is first used.
		/// </summary>
		public static readonly Icon DEFAULT_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode),
			"PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");

		public static readonly Icon DEFAULT_SAFETY_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode),
			"PELTELOR.ElreVia.DeviceRepository.Images.Safety_Small.ico");
		public static readonly Icon DEFAULT_SAFETYIO_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode),
			"PELTELOR.ElreVia.DeviceRepository.Images.SafetyIos_Small.ico");
		public static readonly Icon WARNING_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), 
			"PELTELOR.ElreVia.DeviceRepository.Images.InfoWarning.ico");
        public static readonly Icon FOLDER_ICON = APEnvironment.FirstCommonIconsProviderOrNull.GetIcon(CommonIcons.CommonIconNames.FOLDER_SMALL);
		#endregion

        #region Members
        /// <summary>
        /// Settings copied from the constructor and never reassigned in this class; Refill and
        /// AddDeviceNodes read them on every fill.
        /// </summary>
        private IRepositorySource _source;
		private bool _bExcludeShadowedDevices;
		private string _stVendor;
		private IDeviceCatalogueFilter _filter;
        private IDeviceIdentification _context;
        private IDeviceIdentification _versionMatch;
        /// <summary>
        /// When non-empty, only devices matching at least one entry survive Refill; null or empty
        /// disables this check.
        /// </summary>
        private IDeviceIdentification[] _alAllowOnlyDevices;
		/// <summary>
		/// Chooses family-based grouping (true) over category-based grouping (false) whenever
		/// AddDeviceNodes groups at all.
		/// </summary>
		private bool _bVendorSpecificStructure;
        private AddDeviceContext _addDeviceContext;

        /// <summary>
        /// Caches of group nodes, so that each category, family or subcategory name gets one node
        /// per fill. Refill clears them, and RemoveGroupNodeIfEmpty drops the entries of pruned
        /// nodes.
        /// </summary>
        private LDictionary<IDeviceCategory, AbstractDeviceGroupNode> _deviceTypeNodes = new LDictionary<IDeviceCategory, AbstractDeviceGroupNode>();
		/// <summary>
		/// Created lazily by GetOrCreateMiscellaneousDeviceCategoryNode; null means no such root
		/// node exists right now.
		/// </summary>
		private MiscellaneousDeviceCategoryNode _miscellaneousDeviceCategoryNode;

        private LDictionary<IDeviceFamily, AbstractDeviceGroupNode> _deviceFamilyNodes = new LDictionary<IDeviceFamily, AbstractDeviceGroupNode>();

        /// <summary>
        /// Keyed only by subcategory name, so two categories sharing a subcategory name share one
        /// node, placed under whichever parent created it first.
        /// </summary>
        private LDictionary<string, AbstractDeviceGroupNode> _deviceSubCategoryNodes = new LDictionary<string, AbstractDeviceGroupNode>();

        // Also contains DeviceDescriptions
        private LDictionary<IDeviceIdentification, LList<DeviceDescriptionNode>> _deviceNodez = new LDictionary<IDeviceIdentification, LList<DeviceDescriptionNode>>();

        /// <summary>
        /// Defaults to an empty list, so in the repository dialog the factory matching step in
        /// Refill is skipped.
        /// </summary>
        private IEnumerable<IDeviceCatalogueFactory> _factories = new System.Collections.Generic.List<IDeviceCatalogueFactory>();
        #endregion

        /// <summary>
        /// Stores the settings, adds the columns and fills the tree at once. Refill runs last
        /// because it reads every field set above. bFilterNewestVersions, bDisplayOutdated and
        /// bGroupByCategory are only passed to this first Refill and not stored, so later refills
        /// must pass them again.
        /// </summary>
        public DeviceRepositoryModel(IRepositorySource source,
		                             bool bExcludeShadowedDevices,
		                             string stVendor, 
		                             IDeviceCatalogueFilter filter,
		                             bool bVendorSpecificStructure,
                                     IDeviceIdentification context, bool bFilterNewestVersions, IDeviceIdentification versionMatch,
                                     IDeviceIdentification[] AllowOnlyDevices, bool bDisplayVersions, bool bRepositoryDialog, bool bDisplayOutdated, bool bGroupByCategory, AddDeviceContext addDeviceContext)
		{
			_source = source;
			_bExcludeShadowedDevices = bExcludeShadowedDevices;
			_stVendor = stVendor;
			_filter = filter;
            _context = context;
            _versionMatch = versionMatch;
            _alAllowOnlyDevices = AllowOnlyDevices;
			_bVendorSpecificStructure = bVendorSpecificStructure;
            _addDeviceContext = addDeviceContext;
			

			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameName"), HorizontalAlignment.Left,
			new RepositoryIconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameVendor"), HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            if (bDisplayVersions)
            {
                this.UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameVersion"), HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
			// The Location column is shown only when shadowed devices are kept, that is, when the
			// same device may appear once per source.
			if (!_bExcludeShadowedDevices)
			{
				this.UnderlyingModel.AddColumn("Location", HorizontalAlignment.Left,
					LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			}
            
            // Catalogue factories are created only outside the repository dialog.
            if (!bRepositoryDialog)
            {
                _factories = APEnvironment.CreateDeviceCatalogueFactories();
            }
            Refill(bFilterNewestVersions, bDisplayOutdated, bGroupByCategory);
		}

		/// <summary>
		/// Creates the Miscellaneous root on first request and inserts it at root index 0. Later
		/// calls return the same node until Refill or pruning clears the field.
		/// </summary>
		private MiscellaneousDeviceCategoryNode GetOrCreateMiscellaneousDeviceCategoryNode()
		{
			if (_miscellaneousDeviceCategoryNode == null)
			{
				_miscellaneousDeviceCategoryNode = new MiscellaneousDeviceCategoryNode();
				this.UnderlyingModel.InsertRootNode(0, _miscellaneousDeviceCategoryNode);
			}

			return _miscellaneousDeviceCategoryNode;
		}

		/// <summary>
		/// Rebuilds the whole tree in a fixed order: the tree and caches are cleared, candidates
		/// are collected and filtered, optionally reduced to newest versions, added, and then
		/// sorted once at the end.
		/// </summary>
		public void Refill(bool bFilterNewestVersions, bool bDisplayOutdated, bool bGroupByCategory)
		{
            // The context passed to the factories is the first selected node of the primary
            // project; it stays null with no project or no selection.
            IMetaObjectStub contextStub = null;            
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj != null)
            {
                ISVNode[] nodes = proj.SelectedSVNodes;
                if (nodes != null && nodes.Length > 0)
                {
                    contextStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nodes[0].ProjectHandle, nodes[0].ObjectGuid);
                }
            }                        
			// Clearing the caches together with the root nodes keeps them from pointing at nodes
			// no longer in the tree, and resetting the Miscellaneous field lets it be re-created
			// as a new root.
			this.UnderlyingModel.ClearRootNodes();
			_deviceTypeNodes.Clear();
            _deviceNodez.Clear();
            _deviceSubCategoryNodes.Clear();
            _deviceFamilyNodes.Clear();
            _miscellaneousDeviceCategoryNode = null;

			LList<DevicePlusSource> list = new LList<DevicePlusSource>();
			// With a fixed source, devices come only from it. Otherwise, when shadowed devices are
			// excluded, one combined collection is read with no source attached. Else every source
			// is read separately, so a device present in two sources yields two entries, each with
			// its own source. A non-null _context switches each call to the overload that takes
			// it.
			if (_source != null)
			{
				IDeviceCollection devices = (_context == null) ? APEnvironment.DeviceRepository.GetAllDevices(_source) : APEnvironment.DeviceRepository.GetAllDevices(_context, _source);
				Debug.Assert(devices != null);
				foreach (IDeviceDescription device in devices)
				{				    
					list.Add(new DevicePlusSource(device, _source));
				}
			}
			else if (_bExcludeShadowedDevices)
			{
                IDeviceCollection devices = (_context == null) ? APEnvironment.DeviceRepository.GetAllDevices() : APEnvironment.DeviceRepository.GetAllDevices(_context);
				Debug.Assert(devices != null);
				foreach (IDeviceDescription device in devices)
				{					
					list.Add(new DevicePlusSource(device, null));
				}
			}
			else
			{
				IRepositorySourceCollection sources = APEnvironment.DeviceRepository.Sources;
				Debug.Assert(sources != null);
				foreach (IRepositorySource source in sources)
				{
					IDeviceCollection devices = (_context == null) ? APEnvironment.DeviceRepository.GetAllDevices(source) : APEnvironment.DeviceRepository.GetAllDevices(_context, source);
					Debug.Assert(devices != null);
					foreach (IDeviceDescription device in devices)
					{						
						list.Add(new DevicePlusSource(device, source));
					}
				}
			}
            LList<DevicePlusSource> listFiltered = new LList<DevicePlusSource>();
            //filter allowed devices                
            foreach (DevicePlusSource dev in list)
            {
                // addDevice starts true and becomes false when an entry matches, and a device
                // still true afterwards is skipped. An entry matches when it is not a module
                // identification, or both are modules with equal ModuleId; Id and Type must also
                // be equal, and the entry's Version must be empty or equal. Example: an entry with
                // Id X, Type 1 and an empty Version keeps every version of that device.
                if (_alAllowOnlyDevices != null && _alAllowOnlyDevices.Length > 0)
                {
                    bool addDevice = true;                    
                    foreach (IDeviceIdentification allowedDevice in _alAllowOnlyDevices)
                    {
                        if (allowedDevice is IModuleIdentification == false ||
                            (dev.Device.DeviceIdentification is IModuleIdentification &&
                            (allowedDevice as IModuleIdentification)
                            .ModuleId == (dev.Device.DeviceIdentification as IModuleIdentification)
                            .ModuleId))
                            if (allowedDevice.Id == dev.Device.DeviceIdentification.Id
                                && allowedDevice.Type == dev.Device.DeviceIdentification.Type)
                            {                            
                                if (allowedDevice.Version == string.Empty
                                    || allowedDevice.Version == dev.Device.DeviceIdentification.Version)
                                {                                    
                                    addDevice = false;
                                }
                            }
                    }
                    if (addDevice)
                    {
                        continue;
                    }
                }
                try
                {
                    bool bMatched = false;
                    // Factories are tried in order until one matches. bForceInvisible reflects
                    // only the last factory called, and when it is set the device is dropped even
                    // if that factory matched.
                    if (_factories.Any())
                    {

                        bool bForceInvisible = false;
                        foreach (IDeviceCatalogueFactory dcFactory in _factories)
                        {
                            // IDeviceCatalogueFactory2 also receives the add-device context; other
                            // factories get the four-argument Match.
                            if (dcFactory is IDeviceCatalogueFactory2)
                            {
                                bMatched = (dcFactory as IDeviceCatalogueFactory2).Match(contextStub, dev.Device, dev.Source,
                                    out bForceInvisible, _addDeviceContext);
                            }
                            else
                            {
                                bMatched = dcFactory.Match(contextStub, dev.Device, dev.Source, out bForceInvisible);
                            }
                            if (bMatched)
                            {
                                break;
                            }
                        }
                        if (bForceInvisible)
                        {
                            continue;
                        }
                    }
                    // The version-match pattern applies only when no factory matched; a matched
                    // device skips it.
                    if (!bMatched && (_versionMatch != null))
                    {
                        // A communication device may have a DeviceIdentification without ModuleId.
                        // In this situation check the type id, if same add it in list.
                        if (_versionMatch is IModuleIdentification)
                        {
                            // A module pattern requires a module device with the same Id, Type and
                            // ModuleId, or a non-module device with the same Id and Type. A plain
                            // pattern needs only Id and Type to be equal.
                            if (!(dev.Device.DeviceIdentification is IModuleIdentification))
                            {
                                if ((dev.Device.DeviceIdentification.Id != _versionMatch.Id) || (dev.Device.DeviceIdentification.Type != _versionMatch.Type))
                                {
                                    continue;
                                }
                            }
                            // di is null only for a non-module device, which has already passed
                            // the Id and Type check above, so it goes on.
                            IModuleIdentification di = dev.Device.DeviceIdentification as IModuleIdentification;
                            if (di == null || di.Id == _versionMatch.Id 
                                && di.Type == _versionMatch.Type
                                && di.ModuleId == (_versionMatch as IModuleIdentification).ModuleId)
                            {
                                // Continue with test
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else if ((dev.Device.DeviceIdentification.Id != _versionMatch.Id) || (dev.Device.DeviceIdentification.Type != _versionMatch.Type))
                        {
                            continue;
                        } 
                    }
                    // Descriptions flagged DevDescInvalid are dropped unless outdated devices are
                    // to be shown.
                    if (dev.Device is DeviceDescriptionBase &&
                        (dev.Device as DeviceDescriptionBase).DevDescInvalid && !bDisplayOutdated)
                    {
                        continue;
                    }
                    listFiltered.Add(dev);
                                                   
                }
                catch
                {
                    // skip this device
                }
            }
            // Reduction to newest versions runs on the filtered list, so a newer version removed
            // by a filter never hides an older one that passed.
            if (bFilterNewestVersions)
            {
                FilterNewestVersions(listFiltered);
            }
            // AddDeviceNodes applies further filters (hidden, vendor, catalogue filter) and
            // ignores an identification it has already added. With several sources, only the first
            // entry for an identification gets nodes.
            foreach (DevicePlusSource dpl in listFiltered)
            {
                AddDeviceNodes(dpl.Device, dpl.Source, bGroupByCategory);
            }
            // Sorting happens once, after all nodes exist.
            Sort();
		}

		private static void FilterNewestVersions(LList<DevicePlusSource> list)
		{
			LDictionary<string, DevicePlusSource> newList = new LDictionary<string, DevicePlusSource>();
			foreach (DevicePlusSource dpl in list)
			{
				// must contain modulid for modules
				System.Version version = DeviceIdentification.ParseVersion(dpl.Device.DeviceIdentification.Version);
				if (version == null)
				{
					// No version, must be fixed
					newList[GetStringRepresentation(dpl.Device.DeviceIdentification, true)] = dpl;
				}
				else
				{
					string stDpl = GetStringRepresentation(dpl.Device.DeviceIdentification, false);
					DevicePlusSource dplOld;
					newList.TryGetValue(stDpl, out dplOld);
					if (dplOld == null || version > dplOld.Version)
					{
						newList[stDpl] = dpl;
					}
				}
			}

			// The list is replaced in place so the caller's reference sees the result.
			list.Clear();
			list.AddRange(newList.Values);
		}

		/// <summary>
		/// Builds the grouping key. Module identifications add ModuleId, so modules with the same
		/// Type and Id but different ModuleId stay separate. Example: a non-module with Type 1, Id
		/// A and Version 2.0 gives "Type=1;DeviceId=A;Version=2.0", or "Type=1;DeviceId=A" when
		/// bIncludeVersion is false.
		/// </summary>
		private static string GetStringRepresentation(IDeviceIdentification deviceId, bool bIncludeVersion)
		{
			if (deviceId is IModuleIdentification)
			{
				if (bIncludeVersion)
				{
					return string.Format("Type={0};DeviceId={1};ModuleId={2};Version={3}", deviceId.Type, deviceId.Id, (deviceId as IModuleIdentification).ModuleId, deviceId.Version);
				}
				else
				{
					return string.Format("Type={0};DeviceId={1};ModuleId={2}", deviceId.Type, deviceId.Id, (deviceId as IModuleIdentification).ModuleId);
				}
			}
			else
			{
				if (bIncludeVersion)
				{
					return string.Format("Type={0};DeviceId={1};Version={2}", deviceId.Type, deviceId.Id, deviceId.Version);
				}
				else
				{
					return string.Format("Type={0};DeviceId={1}", deviceId.Type, deviceId.Id);
				}
			}
		}



		/// <summary>
		/// Sorts the tree with the shared comparer; call it after nodes are added, as Refill does.
		/// </summary>
		public void Sort()
		{
			this.Sort(null, true, COMPARER);
		}

		/// <summary>
		/// Adds tree nodes for one device and returns all of its nodes. Returns null for a hidden
		/// device, a vendor mismatch or a failed catalogue filter, and throws on a null device. An
		/// identification already in _deviceNodez is not added again; its existing nodes are
		/// returned instead.
		/// </summary>
		public DeviceDescriptionNode[] AddDeviceNodes(IDeviceDescription device, IRepositorySource source, bool bGroupByCategory)
		{
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (device.HideInCatalogue)
            {
                return null;
            }
            if ((_stVendor != null) && (device.DeviceInfo.Vendor != _stVendor))
            {
                return null;
            }
            if ((_filter != null) && !_filter.Match(device))
            {
                return null;
            }
			
			// The list is registered before nodes are built and collects one node for each
			// distinct group node. addedNodes keeps the device from being placed twice under the
			// same group.
			if (!_deviceNodez.ContainsKey(device.DeviceIdentification))
			{
                _deviceNodez[device.DeviceIdentification] = new LList<DeviceDescriptionNode>();
			    LList<AbstractDeviceGroupNode> addedNodes = new LList<AbstractDeviceGroupNode>();
				if (_bVendorSpecificStructure)
				{
					// Without grouping, the device becomes a flat root node in both structures.
					if (!bGroupByCategory)
					{
						DeviceDescriptionNode ddn = new DeviceDescriptionNode(null, device, source);
						this.UnderlyingModel.AddRootNode(ddn);
                        _deviceNodez[device.DeviceIdentification].Add(ddn);
					}
					else
					{
						string[] astDeviceFamilies = device.DeviceInfo.Families;
						Debug.Assert(astDeviceFamilies != null);
						// A device with no families uses the family string "-1:-1". When the
						// repository does not resolve a family, GetOrCreateDeviceFamilyNode
						// returns null.
						if (astDeviceFamilies.Length == 0)
						{
							astDeviceFamilies = new string[] { "-1:-1" };
						}
						foreach (string stDeviceFamily in astDeviceFamilies)
						{
							// Devicefamily-Nodes
							AbstractDeviceGroupNode adgn = GetOrCreateDeviceFamilyNode(stDeviceFamily);
                            // An unresolved family falls back to a subcategory node when the
                            // device info has a TypeCategory, and that subcategory node becomes a
                            // root because its parent is null. If neither exists, adgn stays null
                            // and the device becomes a root node.
                            if (adgn == null && device.DeviceInfo is DeviceInfo && !string.IsNullOrEmpty((device.DeviceInfo as DeviceInfo).TypeCategory))
							{
								string stCategory = (device.DeviceInfo as DeviceInfo).TypeCategory;
							    string stSubCategory = (device.DeviceInfo as DeviceInfo).SubCategory;
								adgn = GetOrCreateSubCategoryNodeNode(adgn, stSubCategory);
							}
                            if (!addedNodes.Contains(adgn))
                            {
                                DeviceDescriptionNode ddn = new DeviceDescriptionNode(adgn, device, source);
                                addedNodes.Add(adgn);
                                _deviceNodez[device.DeviceIdentification].Add(ddn);
                                // Root nodes go through UnderlyingModel.AddRootNode; only child
                                // insertions call RaiseInserted here.
                                if (adgn != null)
                                {
                                    adgn.AddChildNode(ddn);
                                    RaiseInserted(new TreeTableModelEventArgs(adgn, adgn.GetIndex(ddn), ddn));
                                }
                                else
                                {
                                    this.UnderlyingModel.AddRootNode(ddn);
                                }
                        }
					}
				}
				}
				else
				{
					if (!bGroupByCategory)
					{
						DeviceDescriptionNode ddn = new DeviceDescriptionNode(null, device, source);
						this.UnderlyingModel.AddRootNode(ddn);
                        _deviceNodez[device.DeviceIdentification].Add(ddn);
					}

					else
					{
						int[] anDeviceCategories = device.DeviceInfo.Categories;
						Debug.Assert(anDeviceCategories != null);
						// A device without categories uses category -1.
						// GetOrCreateDeviceCategoryNode falls back to the Miscellaneous node for
						// any category the repository does not know, so adgn is not null.
						if (anDeviceCategories.Length == 0)
						{
							anDeviceCategories = new int[] { -1 };
						}
						foreach (int nDeviceCategory in anDeviceCategories)
						{
							AbstractDeviceGroupNode adgn = GetOrCreateDeviceCategoryNode(nDeviceCategory);
							Debug.Assert(adgn != null);
                            // When TypeCategory is set, the device goes under the subcategory node
                            // instead of directly under the category node. That subcategory node
                            // is created under the category node only the first time its name is
                            // seen.
                            if (!addedNodes.Contains(adgn))
                            {
                                if (device.DeviceInfo is DeviceInfo && !string.IsNullOrEmpty((device.DeviceInfo as DeviceInfo).TypeCategory))
                                {
                                    string stCategory = (device.DeviceInfo as DeviceInfo).TypeCategory;
                                    string stSubCategory = (device.DeviceInfo as DeviceInfo).SubCategory;
                                    adgn = GetOrCreateSubCategoryNodeNode(adgn, stSubCategory);
                                }
                                DeviceDescriptionNode ddn = new DeviceDescriptionNode(adgn, device, source);
                                adgn.AddChildNode(ddn);
                                addedNodes.Add(adgn);
                                
                                _deviceNodez[device.DeviceIdentification].Add(ddn);
                                RaiseInserted(new TreeTableModelEventArgs(adgn, adgn.GetIndex(ddn), ddn));
                            }
						}
					}
				}
			}

			// The result comes from the cache, so a repeated call for the same identification
			// returns the same nodes.
			return GetDeviceNodes(device.DeviceIdentification);
		}

		/// <summary>
		/// Returns a copy of the nodes recorded for an identification, or null. A direct lookup
		/// comes first. If it fails and the version is "*", it uses the key with the same Type and
		/// Id (and the same ModuleId when both are modules) whose Version string compares greatest.
		/// Otherwise keys are scanned with Equals, and the last equal key wins. Exceptions during
		/// the scan are swallowed and leave list null.
		/// </summary>
		public DeviceDescriptionNode[] GetDeviceNodes(IDeviceIdentification device)
		{
            LList<DeviceDescriptionNode> list;
            _deviceNodez.TryGetValue(device, out list);
            if (list == null)
            {
                try
                {
                    if (device.Version == "*")
                    {
                        IDeviceIdentification maxDevice = null;
                        foreach (KeyValuePair<IDeviceIdentification, LList<DeviceDescriptionNode>> kv in _deviceNodez)
                        {
                            
                            IDeviceIdentification devId = kv.Key;
                        if (devId.Type == device.Type && devId.Id == device.Id)
                        {
                                // Devices with the same Id from different vendors are distinguished by their ModuleId
                                if (device is IModuleIdentification
                                    && devId is IModuleIdentification
                                    && (device as IModuleIdentification).ModuleId != (devId as IModuleIdentification).ModuleId)
                                {
                                    continue;
                                }
                                // Versions are compared as strings with CompareTo, not parsed; the
                                // first candidate always becomes maxDevice.
                                if (maxDevice == null || maxDevice.Version.CompareTo(devId.Version) < 0)
                            {
                                    maxDevice = devId;
                                    _deviceNodez.TryGetValue(devId, out list);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (KeyValuePair<IDeviceIdentification, LList<DeviceDescriptionNode>> kv in _deviceNodez)
                        {
                            IDeviceIdentification devId = kv.Key;
                            if (devId.Equals(device))
                            {
                                _deviceNodez.TryGetValue(devId, out list);
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            if (list != null)
            {
                // A copy is returned, so changes to the returned array do not affect the cached
                // list.
                DeviceDescriptionNode[] returnList = new DeviceDescriptionNode[list.Count];
                list.CopyTo(returnList);
                return returnList;
            }
            return null;
		}

		/// <summary>
		/// Looks up an existing group node without creating one. A null category yields the
		/// Miscellaneous node, which may itself be null. Otherwise defined category nodes are tried
		/// first, then subcategory nodes by the category's Name.
		/// </summary>
		public AbstractDeviceGroupNode GetDeviceCategoryNode(IDeviceCategory deviceCategory)
		{
			if (deviceCategory == null)
			{
				return _miscellaneousDeviceCategoryNode;
			}

            AbstractDeviceGroupNode adgn;
			if (_deviceTypeNodes.TryGetValue(deviceCategory, out adgn))
			{
				return adgn;
			}

            if (_deviceSubCategoryNodes.TryGetValue(deviceCategory.Name, out adgn))
            {
                return adgn;
            }
            return null;
		}

		/// <summary>
		/// Removes every node of the device and then prunes group nodes that become empty. A "*"
		/// version resolves the same way as in GetDeviceNodes, and the resolved key is removed
		/// from the cache.
		/// </summary>
		public void RemoveDeviceNodes(IDeviceIdentification device)
		{
			// A node without a parent is a flat root and is removed directly. A grouped node is
			// removed from its parent, the removal is raised with its former index, and the parent
			// is pruned if that left it empty.
			DeviceDescriptionNode[] aDdn = GetDeviceNodes(device);
            if (aDdn == null)
            {
                return;
            }
			foreach (DeviceDescriptionNode ddn in aDdn)
			{
				if (ddn.Parent == null)
				{
					UnderlyingModel.RemoveRootNode(ddn);
				}
				else
				{
                    AbstractDeviceGroupNode adgnParent = ddn.ParentNode;
					int nIndex = adgnParent.GetIndex(ddn);
					adgnParent.RemoveChildNode(ddn);
					RaiseRemoved(new TreeTableModelEventArgs(adgnParent, nIndex, ddn));

					RemoveGroupNodeIfEmpty(adgnParent);
				}
			}

			// For a "*" request the passed identification is not the cache key, so the key is
			// found as the one whose list holds the first removed node; otherwise the passed
			// identification is used.
			IDeviceIdentification key = device;
			foreach (KeyValuePair<IDeviceIdentification, LList<DeviceDescriptionNode>> kv in _deviceNodez)
			{
				if (aDdn.Length > 0 && kv.Value.Contains(aDdn[0]))
				{
					key = kv.Key;
					break;
				}
			}
			_deviceNodez.Remove(key);
		}

		/// <summary>
		/// Removes an empty group node and recurses upward, so a chain of groups left empty by one
		/// removal disappears. The Miscellaneous node is a root and only resets its field. Other
		/// nodes are removed from their parent or from the roots, then their cache entry is dropped
		/// so a later add builds a new node.
		/// </summary>
		private void RemoveGroupNodeIfEmpty(AbstractDeviceGroupNode node)
		{
			if (node.HasChildren)
			{
				return;
			}

			if (node is MiscellaneousDeviceCategoryNode)
			{
				Debug.Assert(node == _miscellaneousDeviceCategoryNode);
				_miscellaneousDeviceCategoryNode = null;
				UnderlyingModel.RemoveRootNode(node);
				return;
			}

            Debug.Assert(node.Parent == null || node.Parent is AbstractDeviceGroupNode);
		    AbstractDeviceGroupNode parent = (AbstractDeviceGroupNode)node.Parent;
		    if (parent == null)
		    {
		        UnderlyingModel.RemoveRootNode(node);
		    }
		    else
		    {
		        // The index is read before removal because the removed event reports where the
		        // node was.
		        int nIndex = parent.GetIndex(node);
		        parent.RemoveChildNode(node);
		        RaiseRemoved(new TreeTableModelEventArgs(parent, nIndex, node));
		        RemoveGroupNodeIfEmpty(parent);
		    }


            if (node is DeviceFamilyNode)
            {
                _deviceFamilyNodes.Remove(((DeviceFamilyNode)node).DeviceFamily);
            }
            else if (node is DefinedDeviceCategoryNode)
            {
                _deviceTypeNodes.Remove(((DefinedDeviceCategoryNode)node).DeviceCategory);
            }
            else if (node is SubCategoryNode)
            {
                _deviceSubCategoryNodes.Remove(((SubCategoryNode) node).SubCategory);
            }
            else
            {
                Debug.Fail("Unhandled group node " + node.GetType().FullName);
            }
        }



		#region Properties

		/// <summary>
		/// Read-only views of constructor settings; the fields are assigned only in the
		/// constructor, so different settings need a new model.
		/// </summary>
		public IRepositorySource Source
		{
			get
			{
				return _source;
			}
		}

		public bool ExcludeShadowedDevices
		{
			get
			{
				return _bExcludeShadowedDevices;
			}
		}

		public string Vendor
		{
			get
			{
				return _stVendor;
			}
		}

		public IDeviceCatalogueFilter Filter
		{
			get
			{
				return _filter;
			}
		}

		public bool VendorSpecificStructure
		{
			get
			{
				return _bVendorSpecificStructure;
			}
		}

		#endregion


		#region some private methods yielding node for an id or a name respectively
		/// <summary>
		/// Returns the node for a category number, creating it and its ancestors on demand.
		/// Ancestors come first so the new node can be attached, and parents are found through the
		/// Guid overload. An unknown number maps to the Miscellaneous node.
		/// </summary>
		private AbstractDeviceGroupNode GetOrCreateDeviceCategoryNode(int nDeviceCategory)
		{
			IDeviceCategory cat = APEnvironment.DeviceRepository.GetDeviceCategory(nDeviceCategory);
			if (cat != null)
			{
				if (!_deviceTypeNodes.ContainsKey(cat))
				{
					// First, create parent
					AbstractDeviceGroupNode parent;
                    if (cat.ParentDeviceCategory != Guid.Empty)
                        parent = GetOrCreateDeviceCategoryNode(cat.ParentDeviceCategory);
					else
						parent = null;

					AbstractDeviceGroupNode adgn = new DefinedDeviceCategoryNode(parent, cat);
					if (parent != null)
					{
						parent.AddChildNode(adgn);
						RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(adgn), adgn));
					}
					else
					{ 
						this.UnderlyingModel.AddRootNode(adgn);
					}
					_deviceTypeNodes[cat] = adgn;
				}
				return _deviceTypeNodes[cat];
			}

			return GetOrCreateMiscellaneousDeviceCategoryNode();
		}

        /// <summary>
        /// Works like the number overload but looks up by Guid. Because an unknown Guid also yields
        /// the Miscellaneous node, a category whose parent Guid does not resolve is nested under
        /// Miscellaneous.
        /// </summary>
        private AbstractDeviceGroupNode GetOrCreateDeviceCategoryNode(Guid typeGuid)
        {
            IDeviceCategory cat = APEnvironment.DeviceRepository.GetDeviceCategory(typeGuid);
            if (cat != null)
            {
                if (!_deviceTypeNodes.ContainsKey(cat))
                {
                    // First, create parent
                    AbstractDeviceGroupNode parent;
                    if (cat.ParentDeviceCategory != Guid.Empty)
                        parent = GetOrCreateDeviceCategoryNode(cat.ParentDeviceCategory);
                    else
                        parent = null;

                    AbstractDeviceGroupNode adgn = new DefinedDeviceCategoryNode(parent, cat);
                    if (parent != null)
                    {
                        parent.AddChildNode(adgn);
                        RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(adgn), adgn));
                    }
                    else
                    {
                        this.UnderlyingModel.AddRootNode(adgn);
                    }
                    _deviceTypeNodes[cat] = adgn;
                }
                return _deviceTypeNodes[cat];
            }

            return GetOrCreateMiscellaneousDeviceCategoryNode();
        }


        /// <summary>
        /// Family nodes are built the same way through ParentFamily, but an unknown family returns
        /// null rather than a fallback node. AddDeviceNodes handles that by trying a subcategory
        /// node or a root node.
        /// </summary>
        private AbstractDeviceGroupNode GetOrCreateDeviceFamilyNode(string stDeviceFamily)
        {
            IDeviceFamily family = APEnvironment.DeviceRepository.GetDeviceFamily(stDeviceFamily);
            if (family != null)
            {
                if (!_deviceFamilyNodes.ContainsKey(family))
                {
                    // First, create parent
                    AbstractDeviceGroupNode parent;
                    if (family.ParentFamily != null)
                        parent = GetOrCreateDeviceFamilyNode(family.ParentFamily);
                    else
                        parent = null;

                    AbstractDeviceGroupNode adgn = new DeviceFamilyNode(parent, family);
                    if (parent != null)
                    {
                        parent.AddChildNode(adgn);
                        RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(adgn), adgn));
                    }
                    else
                    {
                        this.UnderlyingModel.AddRootNode(adgn);
                    }
                    _deviceFamilyNodes[family] = adgn;
                }
                return _deviceFamilyNodes[family];
            }

            return null;
        }

        /// <summary>
        /// Returns the subcategory node for a name, creating it under parentNode, or as a root when
        /// parentNode is null, only the first time; later calls ignore parentNode.
        /// </summary>
        private AbstractDeviceGroupNode GetOrCreateSubCategoryNodeNode(AbstractDeviceGroupNode parentNode, string stTypeCategory)
        {
            if (!_deviceSubCategoryNodes.ContainsKey(stTypeCategory))
            {
                AbstractDeviceGroupNode adgn = new SubCategoryNode(parentNode, stTypeCategory);
                if (parentNode != null)
                {
                    parentNode.AddChildNode(adgn);
                    RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(adgn), adgn));
                }
                else
                {
                    this.UnderlyingModel.AddRootNode(adgn);
                }
                _deviceSubCategoryNodes[stTypeCategory] = adgn;
            }
            return _deviceSubCategoryNodes[stTypeCategory];
        }
        #endregion


        /// <summary>
        /// Pairs a candidate device with the source it came from, which is null when devices were
        /// read without a source. Version is parsed once here for FilterNewestVersions and may be
        /// null, which that method treats as having no version.
        /// </summary>
        private class DevicePlusSource
        {
            public readonly IDeviceDescription Device;
            public readonly IRepositorySource Source;
            public readonly Version Version;

            public DevicePlusSource(IDeviceDescription device, IRepositorySource source)
            {
                Device = device;
                Source = source;
                Version = DeviceIdentification.ParseVersion(device.DeviceIdentification.Version);
            }
        }
    }
}
