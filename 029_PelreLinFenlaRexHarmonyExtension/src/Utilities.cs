/*
 * Helpers for a patched device scan: reflection shortcuts that read, write and call members of
 * ScanControl on any object, checks that decide whether the enhanced EtherCAT scan applies, and
 * routines that rename, mark, copy and expand scanned device trees. The reflection helpers resolve
 * members against ScanControl itself rather than the object's runtime type, and return null or do
 * nothing when the object is null. The enhancement checks share the static
 * IsExecuteScanNonInteractive flag and the target type list, and fall back to the project tree's
 * selected node when no root device is known. CopyScannedDeviceToConfig ties the tree routines
 * together: it makes names unique, marks the subtree Added, then hands it to the scan control to
 * insert and refresh. DeviceScanBlockingHandler queries the online controller's program state and
 * shows a pre-setting dialog when it reports running and the driver's UpdateIOsInStop setting is
 * off.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.SystemSubSys.QualityManagement;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.FieldbusMasterDeviceEditorEx;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.ControlLib.ControlDataBinding;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Interface.Framework;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.DTPSanner.Scanner;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    public static class Utilities
    {
        public static bool IsExecuteScanByECATDiagnosis = false;
        /// <summary>
        /// When true, both enhancement checks below return false, so a non-interactive scan takes
        /// the unenhanced path whatever the device or option.
        /// </summary>
        public static bool IsExecuteScanNonInteractive = false;
        /// <summary>
        /// Lookups on typeof(ScanControl) with these flags find non-public instance members
        /// declared on ScanControl; reflection does not return private members of its base classes
        /// this way.
        /// </summary>
        private static readonly BindingFlags NON_PUBLIC_INSTANCE = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Device types for which the scan enhancement can apply; only the EtherCAT master type is
        /// listed, and both enhancement checks test membership here.
        /// </summary>
        private static readonly IList<int> _scanEnhanceTargetDeviceTypeList = new List<int>
        {
            DeviceTypeConstants.ETHERCAT_MASTER_DEVICE_TYPE
        };

        internal static bool IgnoreUnknownDevices { get; set; }

        /// <summary>
        /// Returns null both when obj is null and when ScanControl has no public field of that
        /// name, so callers cannot tell a missing field from a field holding null.
        /// </summary>
        public static object GetScanControlFieldValue(this object obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            // The field is resolved on ScanControl, not on obj.GetType(), so obj must be a
            // ScanControl or a subclass, otherwise GetValue throws.
            return typeof(ScanControl).GetField(name)?.GetValue(obj);
        }

        public static void SetScanControlFieldValue(this object obj, string name, object value)
        {
            if (obj == null)
            {
                return;
            }
            // An absent field makes this a silent no-op, while a value of an incompatible type
            // makes SetValue throw.
            typeof(ScanControl).GetField(name)?.SetValue(obj, value);
        }

        public static object GetScanControlPrivateFieldValue(this object obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            return typeof(ScanControl).GetField(name, NON_PUBLIC_INSTANCE)?.GetValue(obj);
        }

        public static void SetScanControlPrivateFieldValue(this object obj, string name, object value)
        {
            if (obj == null)
            {
                return;
            }
            typeof(ScanControl).GetField(name, NON_PUBLIC_INSTANCE)?.SetValue(obj, value);
        }

        public static object GetScanControlProperty(this object obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            return typeof(ScanControl).GetProperty(name)?.GetValue(obj);
        }

        public static void SetScanControlProperty(this object obj, string name, object value)
        {
            if (obj == null)
            {
                return;
            }
            typeof(ScanControl).GetProperty(name)?.SetValue(obj, value);
        }

        public static object GetScanControlPrivateProperty(this object obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            return typeof(ScanControl).GetProperty(name, NON_PUBLIC_INSTANCE)?.GetValue(obj);
        }

        public static void SetScanControlPrivateProperty(this object obj, string name, object value)
        {
            if (obj == null)
            {
                return;
            }
            typeof(ScanControl).GetProperty(name, NON_PUBLIC_INSTANCE)?.SetValue(obj, value);
        }

        public static object InvokeScanControlMethod(this object obj, string name, params object[] args)
        {
            if (obj == null)
            {
                return null;
            }

            // GetMethod(name) without types throws AmbiguousMatchException when ScanControl has
            // more than one overload of that name; the NonUnique variants avoid this by matching
            // on argument types.
            return typeof(ScanControl).GetMethod(name)?.Invoke(obj, args);
        }

        public static object InvokeScanControlNonUniqueMethod(this object obj, string name, params object[] args)
        {
            if (obj == null)
            {
                return null;
            }

            // Type.GetTypeArray takes each argument's runtime type, so the overload is chosen by
            // what is passed: arguments (1, "x") select name(int, string).
            return typeof(ScanControl).GetMethod(name, Type.GetTypeArray(args))?.Invoke(obj, args);
        }

        public static object InvokeScanControlPrivateMethod(this object obj, string name, params object[] args)
        {
            if (obj == null)
            {
                return null;
            }

            return typeof(ScanControl).GetMethod(name, NON_PUBLIC_INSTANCE)?.Invoke(obj, args);
        }

        public static object InvokeScanControlNonUniquePrivateMethod(this object obj, string name, params object[] args)
        {
            if (obj == null)
            {
                return null;
            }

            // The five-argument overload passes a null binder and null modifiers, giving the
            // private lookup the same type-based overload selection.
            return typeof(ScanControl).GetMethod(name, NON_PUBLIC_INSTANCE, null, Type.GetTypeArray(args), null)?.Invoke(obj, args);
        }

        public static object InvokeScanControlPrivateStaticMethod(this object obj, string name, params object[] args)
        {
            if (obj == null)
            {
                return null;
            }

            // Instance and Static are both set, so a private method of either kind is found; for a
            // static one Invoke ignores obj as target, yet obj still has to be non-null to get
            // past the guard.
            return typeof(ScanControl).GetMethod(name, NON_PUBLIC_INSTANCE | BindingFlags.Static)?.Invoke(obj, args);
        }

        /// <summary>
        /// Picks the constructor of classType whose parameter count equals parameters.Length;
        /// Single throws when none or several such constructors are visible under flags, and
        /// parameter types are not checked before Invoke.
        /// </summary>
        public static object CreateScanControlInstance(Type classType, BindingFlags flags, object[] parameters)
        {
            return classType.GetTypeInfo().GetConstructors(flags).Where(x => x.GetParameters().Count() == parameters.Length).Single()?.Invoke(parameters);
        }

        /// <summary>
        /// Returns the FieldInfo itself, or null when obj is null or the field is absent; obj
        /// serves only as the guard and its type is not consulted.
        /// </summary>
        public static FieldInfo GetScanControlPrivateFieldInfo(this object obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            return typeof(ScanControl).GetField(name, NON_PUBLIC_INSTANCE);
        }

        public static MethodInfo GetScanControlPrivateMethodInfo(this object obj, string name)
        {
            if (obj == null)
            {
                return null;
            }

            return typeof(ScanControl).GetMethod(name, NON_PUBLIC_INSTANCE);
        }

        /// <summary>
        /// True only when the instance is a ScanControlEx whose root device qualifies; scanControl
        /// receives the cast instance whenever the cast succeeds, even when the result is false.
        /// </summary>
        internal static bool IsScanEnhanceTargetDevice(this object __instance, out ScanControlEx scanControl)
        {
            scanControl = null;

            ScanControlEx scn = __instance as ScanControlEx;

            if (scn == null)
            {
                return false;
            }

            scanControl = scn;

            return IsScanEnhanceTargetDeviceEx(scanControl.RootDevice);
        }

        /// <summary>
        /// Same check for a DeviceScanForm; since both overloads take object, the type of the out
        /// variable decides which one runs.
        /// </summary>
        internal static bool IsScanEnhanceTargetDevice(object __instance, out DeviceScanForm deviceScanForm)
        {
            deviceScanForm = null;

            DeviceScanForm form = __instance as DeviceScanForm;

            if (form == null)
            {
                return false;
            }

            deviceScanForm = form;

            return IsScanEnhanceTargetDeviceEx(deviceScanForm.RootDevice);
        }

        internal static bool IsScanEnhanceTargetDeviceEx(IDeviceObject rootDevice)
        {
            // With no root device the decision is taken from the node currently selected in the
            // project tree instead.
            if (rootDevice == null)
            {
                return IsSelectedScanEnhanceTargetDevice();
            }
            // All three must hold: the device type is listed, the EtherCAT enhancement option is
            // on, and the scan is not running non-interactively.
            return _scanEnhanceTargetDeviceTypeList.Contains(rootDevice.DeviceIdentification.Type)
                && Common.EnableEnhancementOptionsHelper.EnableEtherCATScanEnhancement
                && !IsExecuteScanNonInteractive;
        }

        internal static bool IsSelectedScanEnhanceTargetDevice()
        {
            // Any exception while reading the selection is caught and treated as not a target.
            try
            {
                IMetaObject metaObject = APEnvironment.PSHelper.GetSelectedNode()?.GetObjectToRead();

                // The selected object must be an IDeviceObject; any other object, or no selection,
                // gives false.
                if (metaObject == null || metaObject.Object == null || metaObject.Object as IDeviceObject == null)
                {
                    return false;
                }

                IDeviceObject device = (IDeviceObject)metaObject.Object;

                return _scanEnhanceTargetDeviceTypeList.Contains(device.DeviceIdentification.Type)
                    && Common.EnableEnhancementOptionsHelper.EnableEtherCATScanEnhancement
                    && !IsExecuteScanNonInteractive;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Changed outranks Disabled, and both outrank every other flag, so Added | Changed yields
        /// the description of Changed alone; other non-None values go to EnumHelper as they are,
        /// and None gives an empty string.
        /// </summary>
        internal static string GetEnumDescription(Result result)
        {
            if (result.HasFlag(Result.Changed))
            {
                return EnumHelper.GetEnumDescription(Result.Changed);
            }
            else if (result.HasFlag(Result.Disabled))
            {
                return EnumHelper.GetEnumDescription(Result.Disabled);
            }
            else if (!result.Equals(Result.None))
            {
                return EnumHelper.GetEnumDescription(result);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same precedence as GetEnumDescription so text and colour agree; a value
        /// combining other flags matches no case and takes the view's own fore colour. Each call
        /// allocates a new SolidBrush, which the caller owns and should dispose.
        /// </summary>
        internal static SolidBrush GetResultForeColor(Result result, TreeTableViewNode node)
        {
            if (result.HasFlag(Result.Changed))
            {
                return new SolidBrush(Color.MediumBlue);
            }
            else if (result.HasFlag(Result.Disabled))
            {
                return new SolidBrush(Color.Gray);
            }

            switch (result)
            {
                case Result.Added:
                case Result.Moved:
                    return new SolidBrush(Color.Orange);
                case Result.Matched:
                    return new SolidBrush(Color.Green);
                case Result.Removed:
                    return new SolidBrush(Color.Red);
                case Result.Changed:
                    return new SolidBrush(Color.MediumBlue);
                case Result.Disabled:
                    return new SolidBrush(Color.Gray);
                default:
                    return new SolidBrush(node.View.ForeColor);
            }
        }

        /// <summary>
        /// Walks the subtree depth first, giving each device a name not yet in liNames. Junctions
        /// and devices of type 0 keep their names, but their children are still visited, and only
        /// names that were changed are appended to liNames to reserve them for later devices in the
        /// walk.
        /// </summary>
        internal static void CreateUniqueDeviceNameEx(ScannedDevice deviceToChange, IList<string> liNames)
        {
            if (deviceToChange is null || liNames is null)
            {
                return;
            }

            if (!(deviceToChange is ScannedJunctionEx) && deviceToChange.iDeviceType != 0 && CreateUniqueDeviceName(deviceToChange, liNames))
            {
                liNames.Add(deviceToChange.DeviceName);
            }
            foreach (ScannedDevice subDevice in deviceToChange.subDevices)
            {
                CreateUniqueDeviceNameEx(subDevice, liNames);
            }
        }

        /// <summary>
        /// Appends _1, _2 and so on until the name is free. Example: Dev with Dev and Dev_1 taken:
        /// the first pass gives Dev_1 (still taken, i becomes 2), the second gives Dev_2, which is
        /// free. Returns true only when the name changed; an empty name is left alone and returns
        /// false.
        /// </summary>
        internal static bool CreateUniqueDeviceName(ScannedDevice deviceToChange, IList<string> liNames)
        {
            int i = 1;

            if (string.IsNullOrEmpty(deviceToChange.DeviceName))
            {
                return false;
            }

            string newDeviceName = deviceToChange.DeviceName;

            // The suffix always goes on the original name, so candidates run Dev_1, Dev_2 rather
            // than Dev_1_1.
            do
            {
                if (liNames.Contains(newDeviceName))
                {
                    newDeviceName = deviceToChange.DeviceName + "_" + i;
                    i++;
                }
            } while (liNames.Contains(newDeviceName));

            if (deviceToChange.DeviceName != newDeviceName)
            {
                deviceToChange.DeviceName = newDeviceName;
                // The origin device, when present, receives the same new name.
                if (deviceToChange.OriginDevices != null)
                {
                    deviceToChange.OriginDevices.DeviceName = deviceToChange.DeviceName;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches the view tree from viewNode for the node whose model node is nodeToExpand by
        /// reference and expands it. The search continues into every descendant after a match, and
        /// children without a view node are skipped together with their subtrees.
        /// </summary>
        internal static void ExpandNodes(ITreeTableNode nodeToExpand, TreeTableViewNode viewNode, TreeTableView tree)
        {
            if (nodeToExpand == null || viewNode == null || tree == null)
            {
                return;
            }
            // Children are enumerated on the model side and mapped back to view nodes, so the tree
            // must hold both mappings.
            var modelNode = tree.GetModelNode(viewNode);
            if (modelNode != null && nodeToExpand == modelNode)
            {
                viewNode.Expand();
            }
            if (modelNode != null && modelNode.HasChildren)
            {
                foreach (var node in DeviceScanNodeEx.GetChildren(modelNode))
                {
                    var child = tree.GetViewNode(node);
                    if (child != null)
                    {
                        ExpandNodes(nodeToExpand, child, tree);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a device and its subtree with result, children before parent. A child that is not
        /// a ScannedDeviceEx arrives as null and ends the recursion there, so its descendants stay
        /// unmarked.
        /// </summary>
        internal static void AddDeviceStatus(ScannedDeviceEx device, Result result)
        {
            if (device == null) { return; }

            foreach (var childDevice in device.subDevices)
            {
                AddDeviceStatus(childDevice as ScannedDeviceEx, result);
            }

            device.UpdateResult(result);
        }

        /// <summary>
        /// Inserts newDevice into the scan control's configuration. Names are made unique before
        /// anything changes, the whole subtree is marked Added, selected and parented,
        /// ChangeConfigDevice then applies it relative to target using option, and equality and the
        /// list are refreshed last so they see the new tree.
        /// </summary>
        internal static void CopyScannedDeviceToConfig(ScanControlEx scanControl, ScannedDeviceEx newDevice, ScannedDeviceEx target, ScannedDeviceEx parent, ScanControlEx.ConfigChange option)
        {
            if (scanControl == null || newDevice == null) { return; }

            // CollectNames receives the configuration and the new device and fills this list,
            // which the renaming then checks against.
            LList<string> nameList = new LList<string>();
            scanControl.CollectNames(scanControl.ConfigDevices, newDevice, nameList);
            CreateUniqueDeviceNameEx(newDevice, nameList);

            AddDeviceStatus(newDevice, Result.Added);
            scanControl.SetSelectedScannedDevice(newDevice);
            newDevice.ParentScannedDevice = parent;
            newDevice.AddEnableAliasParameters();
            scanControl.ChangeConfigDevice(scanControl.ConfigDevices, target, newDevice, option);
            scanControl.ResetEquality();
            scanControl.RefreshDeviceList();
        }

        /// <summary>
        /// Reads UpdateIOsInStop from the root controller of the first selected node. Defaults to
        /// true when nothing is selected or the controller or its driver info lacks the needed
        /// interface, in which case DeviceScanBlockingHandler does nothing.
        /// </summary>
        internal static bool IsUpdateIOsInStopChecked()
        {
            bool ret = true;

            var selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;

            if (selectedNodes.Length > 0)
            {
                var selectedNode = selectedNodes[0];

                if (APEnvironment.PSHelper.GetRootController(selectedNode.ObjectGuid, selectedNode.ProjectHandle) is IDeviceObject2 iFieldbusMaster)
                {
                    if (iFieldbusMaster.DriverInfo is IDriverInfo5 iDriverInfo)
                    {
                        ret = iDriverInfo.UpdateIOsInStop;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Runs only when UpdateIOsInStop is off: connects to the root controller of the first
        /// selected node, asks for the program state with getprgstat, and shows the pre-setting
        /// dialog when the last colon-separated part of the reply contains [Run].
        /// </summary>
        internal static void DeviceScanBlockingHandler()
        {
            if (Utilities.IsUpdateIOsInStopChecked())
            {
                return;
            }

            var selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;

            if (selectedNodes.Length > 0)
            {
                var selectedNode = selectedNodes[0];

                IDeviceObject masterDevice = APEnvironment.PSHelper.GetRootController(selectedNode.ObjectGuid, selectedNode.ProjectHandle);
                var iOnlineMasterDevice = APEnvironment.OnlineManager.GetOnlineDevice(((IObject)masterDevice).MetaObject.ObjectGuid) as IOnlineDevice16;
                ShellCmdService shellCmdService = new ShellCmdService();
                // Records whether the device was disconnected beforehand, so the handler closes
                // only a connection it opened itself and leaves an existing one open.
                bool disconnect = !iOnlineMasterDevice.IsConnected;

                if (!shellCmdService.Connect(iOnlineMasterDevice))
                {
                    return;
                }

                string outMsg;
                if (!shellCmdService.ExecuteShellSynchronous(null, "getprgstat", out outMsg))
                {
                    if (disconnect)
                    {
                        shellCmdService.Disconnect();
                    }
                    return;
                }

                // Example: a reply a:b:[Run] splits into three parts and the last, [Run], triggers
                // the dialog; a reply with no colon is tested as a whole.
                string[] arr = outMsg.Split(new char[] { ':' });

                if (arr.Length > 0 && arr[arr.Length - 1].Contains(@"[Run]"))
                {
                    ShowPreSettingDialog(iOnlineMasterDevice);
                }

                if (disconnect)
                {
                    shellCmdService.Disconnect();
                }
            }
        }

        // The WPF dialog is shown from a method of its own (moved here for this build), so that the method above also runs where
        // WPF does not (Mono compiles a method with all the types it names).
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ShowPreSettingDialog(IOnlineDevice16 iOnlineMasterDevice)
        {
                    DeviceScanPreSettingDialog dialog = new DeviceScanPreSettingDialog();
                    DeviceScanPreSettingVM viewModel = new DeviceScanPreSettingVM(dialog, iOnlineMasterDevice);
                    dialog.DataContext = viewModel;
                    // The helper sets the main frame's Win32 handle as owner of the WPF window, so
                    // the modal dialog stays above it; the helper object itself is not kept.
                    new WindowInteropHelper(dialog)
                    {
                        Owner = SystemInstances.FrameForm.Handle
                    };
                    // ShowDialog blocks until the dialog closes, so the caller's disconnect
                    // happens only after the user has finished with it.
                    dialog.ShowDialog();
        }

        /// <summary>
        /// Returns the object GUID of the selected node when exactly one node is selected in the
        /// primary project; no project, no selection, several selected nodes or a missing stub all
        /// give Guid.Empty.
        /// </summary>
        public static Guid GetMasterGuid()
        {
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                var selectedNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                if (null != selectedNodes && selectedNodes.Length == 1)
                {
                    var metaObjectStub = selectedNodes[0].GetMetaObjectStub();
                    if (null != metaObjectStub)
                    {
                        return metaObjectStub.ObjectGuid;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// A device counts as an empty slot when its DeviceID starts, ignoring case, with its
        /// vendor ID in hex followed by _00000000_. Example: uiVendorId 26 gives the prefix
        /// 1A_00000000_, so a DeviceID of 1a_00000000_5 matches. A null device or empty ID never
        /// counts.
        /// </summary>
        public static bool IsEmptySlot(ScannedDevice device)
        {
            if (device == null) { return false; }

            string prefix = device.uiVendorId.ToString("X", CultureInfo.InvariantCulture).ToUpperInvariant() + "_00000000_";

            if (string.IsNullOrEmpty(device.DeviceID))
            {
                return false;
            }

            if (!device.DeviceID.ToUpperInvariant().StartsWith(prefix, StringComparison.InvariantCulture))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Separates scanned from configured devices: a configured device of type 0 is an empty
        /// slot outright, and the empty-ID guard applies only to scanned devices; otherwise the
        /// same prefix test decides.
        /// </summary>
        public static bool IsEmptySlot(ScannedDevice device, bool isScannedDevice)
        {
            if (device == null) { return false; }

            if (!isScannedDevice && device.iDeviceType == 0)
            {
                return true;
            }

            string prefix = device.uiVendorId.ToString("X", CultureInfo.InvariantCulture).ToUpperInvariant() + "_00000000_";

            if (string.IsNullOrEmpty(device.DeviceID) && isScannedDevice)
            {
                return false;
            }

            if (!device.DeviceID.ToUpperInvariant().StartsWith(prefix, StringComparison.InvariantCulture))
            {
                return false;
            }

            return true;
        }

    }
}
