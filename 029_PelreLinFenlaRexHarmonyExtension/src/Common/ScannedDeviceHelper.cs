/*
 * Extension methods that read private state of scanned devices through reflection and keep a
 * device's extra parameter columns in step. Comparison results and write-alias results are stored
 * as parameter entries, each replacing any entry for the same column, and the decision to write an
 * alias is read from those columns. CopyToRecursive and CopyToEx clone a scanned tree into
 * ScannedDeviceEx nodes and deep-copy the parameters, so edits to a copy's entries leave the
 * source's entry objects alone. A write-alias result set on a copy is passed on to its
 * OriginalScannedDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public static class ScannedDeviceHelper
    {
        /// <summary>
        /// Returns null for a null device, and also when the private MultiDevDesc property does not
        /// yield a MultipleDevDesc.
        /// </summary>
        internal static MultipleDevDesc GetMultiDeviceDesc(this IScannedDevice device)
        {
            if (device == null)
            {
                return null;
            }

            var multiDevDescDesc = Reflection.GetPrivateProperty(device, "MultiDevDesc") as MultipleDevDesc;
            if (multiDevDescDesc != null)
            {
                return multiDevDescDesc;
            }

            return null;
        }

        /// <summary>
        /// Tries the private devIdent property first. If that gives nothing and the device is a
        /// ScannedDevice, it falls back to the device object that guidConfig points to in the
        /// current project and returns that object's DeviceIdentificationNoSimulation. An empty
        /// guidConfig, an object that is not an IDeviceObject5, or an ObjectManagerException each
        /// give null.
        /// </summary>
        internal static IDeviceIdentification GetDeviceId(this IScannedDevice scannedDevice)
        {
            var devId = Reflection.GetPrivateProperty(scannedDevice, "devIdent") as IDeviceIdentification;
            if (devId != null)
            {
                return devId;
            }

            var scannedDev = scannedDevice as ScannedDevice;
            if (scannedDev == null)
            {
                return null;
            }

            try
            {
                if (scannedDev.guidConfig.Equals(Guid.Empty))
                {
                    return null;
                }

                var objectMgr = APEnvironment.ObjectMgr as IObjectManager;
                var objectLookup = objectMgr.GetObjectToRead(APEnvironment.PSHelper.GetCurrentProjectHandle(), scannedDev.guidConfig);
                var deviceObj = objectLookup?.Object as IDeviceObject5;
                if (deviceObj != null)
                {
                    return deviceObj.DeviceIdentificationNoSimulation;
                }
            }
            catch (ObjectManagerException)
            { }

            return null;
        }

        /// <summary>
        /// The private subDevices field must hold an LList&lt;ScannedDevice&gt;; otherwise the
        /// as-cast gives null and ToList throws ArgumentNullException. ToList returns a new list,
        /// so adding to or removing from the result leaves the field unchanged.
        /// </summary>
        internal static IList<IScannedDevice> GetSubDevices(this IScannedDevice scannedDevice)
        {
            return (Reflection.GetFieldValue(scannedDevice, "subDevices") as LList<ScannedDevice>).ToList<IScannedDevice>();
        }

        /// <summary>
        /// Replaces an entry rather than adding a second one: the first entry that SameColumn
        /// matches is removed and the new one is appended, so that column moves to the end of the
        /// list.
        /// </summary>
        public static void UpdateAdditionalParameters(this IScannedDevice scannedDevice, DeviceScanAdditionalParameters additionalParameters)
        {
            if (scannedDevice == null)
            {
                throw new ArgumentNullException(nameof(scannedDevice));
            }

            if (scannedDevice.AdditionalParams == null)
            {
                var sd = scannedDevice as ScannedDevice;
                sd.AdditionalParams = new List<DeviceScanAdditionalParameters>();
            }
            var existParameters = scannedDevice.AdditionalParams.Find(p => DeviceScanAdditionalParametersHelper.SameColumn(p, additionalParameters));
            if (existParameters != null)
            {
                scannedDevice.AdditionalParams.Remove(existParameters);
            }
            scannedDevice.AdditionalParams.Add(additionalParameters);
        }

        /// <summary>
        /// Stores a comparison result as a parameter column and, on a ScannedDeviceEx, in its
        /// fields as well. Junction nodes get neither.
        /// </summary>
        public static void UpdateResult(this IScannedDevice scannedDevice, Result result)
        {
            // ignore junction
            if (scannedDevice is ScannedJunctionEx)
            {
                return;
            }

            var dsParam = DeviceScanAdditionalParametersHelper.CreateResult(result);
            scannedDevice.UpdateAdditionalParameters(dsParam);

            var origin = scannedDevice as ScannedDeviceEx;
            if (origin == null)
            {
                return;
            }

            origin.ComparisonResult = result;
            // A device counts as equal when Matched or Moved is among the flags. Moved | Changed
            // (20) sets it true, while Changed alone (16) or None sets it false.
            origin.bDeviceIsEqual = result.HasFlag(Result.Matched) || result.HasFlag(Result.Moved);
            // Result.None resets a non-empty MatchedGuid to Guid.Empty, so no pairing remains on a
            // device whose result is None.
            if (result == Result.None && origin.DeviceInfo != null && origin.DeviceInfo.MatchedGuid != Guid.Empty)
            {
                origin.DeviceInfo.MatchedGuid = Guid.Empty;
            }
        }

        internal static bool IsSameDevice(IScannedDevice x, IScannedDevice y)
        {
            return x.DeviceName == y.DeviceName && x.DeviceID == y.DeviceID;
        }

        /// <summary>
        /// Only updates a write-result column that already exists and is a
        /// DeviceScanAdditionalParametersEx; it never adds one. A ScannedDeviceEx then passes the
        /// same result on to its OriginalScannedDevice. Any device without that column ends the
        /// chain.
        /// </summary>
        internal static void UpdateWriteAliasResult(this IScannedDevice scannedDevice, WriteAliasResult result)
        {
            if (scannedDevice.AdditionalParams == null
                || !scannedDevice.AdditionalParams.Any())
            {
                return;
            }

            var existParameters = scannedDevice.AdditionalParams.Find(n => string.Equals(n.stColumnName, Resource.WRITE_RESULT, StringComparison.Ordinal));
            if (existParameters == null)
            {
                return;
            }

            var dsParam = existParameters as DeviceScanAdditionalParametersEx;
            if (dsParam == null)
            {
                return;
            }

            dsParam.WriteAliasResult = result;
            var scannedDevEx = scannedDevice as ScannedDeviceEx;
            if (scannedDevEx != null)
            {
                scannedDevEx.OriginalScannedDevice.UpdateWriteAliasResult(result);
            }
        }

        /// <summary>
        /// Returns None when there is no parameter list, when there is no write-result column, or
        /// when that column is a plain DeviceScanAdditionalParameters that has nowhere to hold the
        /// result.
        /// </summary>
        internal static WriteAliasResult GetWriteAliasResult(this IScannedDevice scannedDevice)
        {
            if (scannedDevice.AdditionalParams == null
                || !scannedDevice.AdditionalParams.Any())
            {
                return WriteAliasResult.None;
            }

            var existParameters = scannedDevice.AdditionalParams.Find(n => string.Equals(n.stColumnName, Resource.WRITE_RESULT, StringComparison.Ordinal));
            if (existParameters != null)
            {
                var dsParam = existParameters as DeviceScanAdditionalParametersEx;
                if (dsParam != null)
                {
                    return dsParam.WriteAliasResult;
                }
            }

            return WriteAliasResult.None;
        }

        /// <summary>
        /// Fills dest from scannedDevice, then works depth first through each sub device. Each one
        /// is built as a fresh ScannedJunctionEx for junctions, or a ScannedDeviceEx otherwise.
        /// </summary>
        internal static void CopyToRecursive(this ScannedDevice scannedDevice, ScannedDeviceEx dest, bool triggerByButton = false)
        {
            scannedDevice.CopyToEx(dest);

            foreach (ScannedDevice scannedDev in scannedDevice.subDevices)
            {
                ScannedDeviceEx ret = scannedDev is ScannedJunctionEx ? new ScannedJunctionEx() : new ScannedDeviceEx();
                scannedDev.CopyToRecursive(ret, triggerByButton);
                // This is set after the recursive copy because CopyToEx may copy the source's
                // ParentScannedDevice, which points into the source tree instead of at dest.
                ret.ParentScannedDevice = dest;
                // With triggerByButton set, every copied sub device gets the enable-alias
                // parameters, but the top-level dest does not.
                if (triggerByButton)
                {
                    ret.AddEnableAliasParameters();
                }

                dest.subDevices.Add(ret);
            }
        }

        /// <summary>
        /// OriginalScannedDevice is taken from scannedDevice.OriginDevices. The Ex-only fields are
        /// copied only when the source is itself a ScannedDeviceEx.
        /// </summary>
        internal static void CopyToEx(this ScannedDevice scannedDevice, ScannedDeviceEx dest)
        {
            scannedDevice.CopyTo(dest);
            dest.bDeviceIsEqual = false;// deep copy need to reset this flag.

            dest.OriginalScannedDevice = scannedDevice.OriginDevices;
            var scannedDevEx = scannedDevice as ScannedDeviceEx;
            if (scannedDevEx != null)
            {
                dest.ParentScannedDevice = scannedDevEx.ParentScannedDevice;
                dest.ConnectorID = scannedDevEx.ConnectorID;
                dest.ResultAction = scannedDevEx.ResultAction;
                dest.DuplicatedAliasAddress = scannedDevEx.DuplicatedAliasAddress;
                dest.IsEmptySlotWrapper = scannedDevEx.IsEmptySlotWrapper;
            }

            // Runs last so that, unless the source list is null, whatever AdditionalParams CopyTo
            // put on dest is replaced by new entries.
            DeepCopyAdditionalParameter(scannedDevice, dest);
        }

        /// <summary>
        /// Does nothing if either device or the source list is null, and dest's list is then left
        /// as it was. Otherwise dest gets a new list of DeviceScanAdditionalParametersEx copied
        /// field by field. WriteAliasResult is not among the copied fields, and factory and editor
        /// are copied as references.
        /// </summary>
        internal static void DeepCopyAdditionalParameter(this ScannedDevice scannedDevice, ScannedDevice dest)
        {
            if (scannedDevice == null
                || scannedDevice.AdditionalParams == null
                || dest == null)
            {
                return;
            }

            dest.AdditionalParams = new List<DeviceScanAdditionalParameters>();
            foreach (var param in scannedDevice.AdditionalParams)
            {
                // new array and copy values.
                var newParam = new DeviceScanAdditionalParametersEx();
                newParam.nColumnIndex = param.nColumnIndex;
                newParam.nIndex = param.nIndex;
                newParam.stColumnName = param.stColumnName;
                newParam.alignment = param.alignment;
                newParam.bEditable = param.bEditable;
                newParam.lParameterID = param.lParameterID;
                newParam.wLen = param.wLen;
                newParam.wType = param.wType;
                newParam.stValue = param.stValue;
                newParam.factory = param.factory;
                newParam.bHidden = param.bHidden;
                newParam.editor = param.editor;

                dest.AdditionalParams.Add(newParam);
            }
        }

        /// <summary>
        /// Returns true only when the enable-write-alias column parses as true and both alias
        /// address columns exist with ordinally different values. Enable "True" with alias "3" and
        /// new alias "5" gives true. "3" and "3" gives false, and so does enable "yes", which
        /// bool.TryParse rejects.
        /// </summary>
        internal static bool IfNeedWriteAlias(this IScannedDevice device)
        {
            if (device == null
                || device.AdditionalParams == null)
            {
                return false;
            }

            var enablePara = device.AdditionalParams.Find(n => string.Equals(Resource.ENABLE_WRITE_ALIAS, n.stColumnName, StringComparison.Ordinal));
            bool enableWrite = false;
            if (enablePara != null && bool.TryParse(enablePara.stValue, out enableWrite) && enableWrite)
            {
                var origin = device.AdditionalParams.Find(n => string.Equals(Resource.ALIASADDRESS, n.stColumnName, StringComparison.Ordinal));
                var target = device.AdditionalParams.Find(n => string.Equals(Resource.ALIASADDRESS_NEW, n.stColumnName, StringComparison.Ordinal));
                if (origin != null && target != null
                    && !string.Equals(origin.stValue, target.stValue, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
