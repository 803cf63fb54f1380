/*
 * Reads and writes the enable-diagnosis flag on the driver info of the PLC device reached from a
 * reference stub. The getter looks the flag up read-only. The setter works inside an editor
 * callback: it reads the flag first, and only when it differs does it fetch a writable object,
 * change it and save. Both lookups return null unless the device is an IDeviceObject2 whose driver
 * info is an IDriverInfo8.
 */
namespace CdsObjectsHelper.Devices
{
    using System.ComponentModel.Composition;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    // using PELTELOR.ElreVia.DeviceObjectAssistant; (no part declares this namespace and nothing of it is used here)

    using CdsObjectsHelper;
    using static CdsObjectsHelper.AP;
    using CdsObjectsHelper.Editors;

    using CodeObject;

    using CommunityToolkit.Diagnostics;

    // using DeviceObject; (no part declares this namespace and nothing of it is used here)

    [TypeGuid("{8BCD60C2-597C-45AA-B4E9-4D870B410E29}")]
    public class TargetHelper : ITargetHelper
    {
        public bool GetEnableDiagnosisForDevices(IMetaObjectStub referenceStub)
        {
            // Guard.IsNotNull throws ArgumentNullException for a null stub.
            Guard.IsNotNull(referenceStub);

            var plc = referenceStub.GetPlcDeviceFrom();
            var info = GetDriverInfo(plc);
            // A device without a matching driver info reads as disabled rather than failing.
            if (info is null)
            {
                return false;
            }

            return info.EnableDiagnosis;
        }

        public void SetEnableDiagnosisForDevices(IMetaObjectStub referenceStub, bool enable)
        {
            Guard.IsNotNull(referenceStub);

            var plc = referenceStub.GetPlcDeviceFrom();
            plc.TryModifyAndSaveDevice(editor =>
            {
                // Comparing on the read-only object first means an unchanged value never asks for
                // a writable object or triggers a save.
                if (GetDriverInfo(editor) is { } info && info.EnableDiagnosis != enable)
                {
                    // The second lookup passes true, so the change lands on the writable object
                    // that Save then persists.
                    var modifiableInfo = GetDriverInfo(editor, true);
                    if (modifiableInfo is not null)
                    {
                        modifiableInfo.EnableDiagnosis = enable;
                        editor.Save(true);
                    }
                }
            });
        }

        private static IDriverInfo8 GetDriverInfo(IMetaObjectStub targetStub)
        {
            if (targetStub.To<IDeviceObject2>() is { } device &&
                device.DriverInfo is IDriverInfo8 driverInfo)
            {
                return driverInfo;
            }

            return null;
        }

        /// <summary>
        /// Applies the same type checks as the stub overload, but to the editor's object; writable
        /// is forwarded to GetObject.
        /// </summary>
        private static IDriverInfo8 GetDriverInfo(IEditorDevice editor, bool writable = false)
        {
            if (editor.GetObject(writable) is IDeviceObject2 device &&
                device.DriverInfo is IDriverInfo8 info)
            {
                return info;
            }

            return null;
        }
    }
}
