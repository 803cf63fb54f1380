using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.SoftMotionAxis.Validator;
using Xunit;

namespace PelreLin.FenlaRex.SoftMotionAxis.Tests
{
    /// <summary>The drive validators' SDO checks on the rules of the embedded rule file, and the hide handlers of the host's add-axis commands.</summary>
    public class RuleTests
    {
        const int DRIVE_TYPE = 64;

        /// <summary>A drive of that id under the controller of the device list, in a new primary project.</summary>
        static IObject Drive(string id, out Guid guid)
        {
            Host.Start();
            var project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "axis" + Guid.NewGuid().ToString("N") + ".project"), true);
            Guid plc = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), Host.Device(4096, "7002 0001"), "PLC", -1);
            var drive = Host.Device(DRIVE_TYPE, id);
            guid = SystemInstances.ObjectMgr.AddObject(project.Handle, plc, Guid.NewGuid(), drive, "Drive", -1);
            return drive;
        }

        /// <summary>The SDO of the rule (by key name) of the drive, with the values its startup list holds.</summary>
        static Validator.SDOData Sdo(string driveId, string keyName, params string[] values)
        {
            Assert.True(ValidatorConfigMatcher.Instance.GetParameters(driveId, out IList<CheckPointConfig> rules, out _));
            CheckPointConfig rule = rules.Single(r => r.KeyName == keyName);
            var sdo = new Validator.SDOData { Index = Convert.ToUInt16(rule.Index, 16), SubIndex = Convert.ToByte(rule.SubIndex, 16), SDOName = rule.SDOName, SDOConfig = rule, CommonCasePassed = true };
            foreach (string value in values)
                sdo.ValueList.Add(value);
            return sdo;
        }

        /// <summary>Runs the SDO checks of the rule (the checkers the component model gives for its check points).</summary>
        static bool CheckSdo(IObject drive, Validator.SDOData sdo, Result result)
        {
            bool ok = true;
            foreach (ICheckPoint checkCase in sdo.SDOConfig.SDOCases)
                ok &= ValidatorConfigMatcher.Instance.GetSDOCheker(checkCase.CheckPoint).Check((PELTELOR.ElreVia.DeviceObject.IDeviceObject)drive, sdo, checkCase, result);
            return ok;
        }

        // Job: compile validation of drives against the SDO rules: the homing method must be a defined homing mode (an error).
        [Fact]
        public void SdoRules_HomingMethodMustBeADefinedMode()
        {
            IObject drive = Drive("16F7_SM_DRIVE", out Guid guid);
            var result = new Result();

            Assert.True(CheckSdo(drive, Sdo("16F7_SM_DRIVE", "HomingMethod", "1"), result));
            Assert.Empty(result.Messages);
            // An undefined mode fails with an error naming the SDO (the message text once had a fourth placeholder: it threw).
            Assert.False(CheckSdo(drive, Sdo("16F7_SM_DRIVE", "HomingMethod", "99"), result));
            Assert.Equal(Severity.Error, result.Messages.Single().Severity);
            Assert.Contains("0x6098", result.Messages.Single().Text);
        }

        // The gear ratio may not be 0; a missing SDO is reported with the severity its rule gives (warning for the gear ratio,
        // error for the homing method); the rules hold for the configured drives only.
        [Fact]
        public void SdoRules_GearRatioNotZero_MissingSdoBySeverityOfItsRule()
        {
            IObject drive = Drive("16F7_DML_DRIVE", out _);
            var result = new Result();

            Assert.True(CheckSdo(drive, Sdo("16F7_DML_DRIVE", "GearRatioShaftRevolutions", "10"), result));
            Assert.False(CheckSdo(drive, Sdo("16F7_DML_DRIVE", "GearRatioShaftRevolutions", "0"), result));
            var missing = ComponentManager.Singleton.CreateInstance<ICommonChecker>(new Guid("{CD5556B1-5AB2-4CCF-A542-CA64AACE40D9}"));
            Assert.False(missing.Check((PELTELOR.ElreVia.DeviceObject.IDeviceObject)drive, Sdo("16F7_DML_DRIVE", "GearRatioMotorRevolutions"), result));
            Assert.False(missing.Check((PELTELOR.ElreVia.DeviceObject.IDeviceObject)drive, Sdo("16F7_DML_DRIVE", "HomingMethod"), result));
            Assert.Equal(new uint[] { (uint)Severity.Error, (uint)Severity.Warning, (uint)Severity.Error }, result.Messages.Select(m => (uint)m.Severity).ToArray());
            Assert.False(ValidatorConfigMatcher.Instance.GetParameters("16F7_SM_AXIS", out _, out _));
        }

        // Job: the host's "add SoftMotion axis" command is hidden while a drive of the family's own axes is selected in the
        // device tree; for any other device it is as the host's command says.
        [Fact]
        public void HideAddAxis_WhileADriveOfTheFamilyIsSelectedInTheDeviceTree()
        {
            Drive("16F7_SM_DRIVE", out Guid drive);
            Guid other = SystemInstances.ObjectMgr.AddObject(SystemInstances.Engine.Projects.PrimaryProject.Handle,
                SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, drive).ParentObjectGuid, Guid.NewGuid(),
                Host.Device(DRIVE_TYPE, "7777_OTHER_DRIVE"), "Other", -1);
            var engine = SystemInstances.Engine;
            engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            // The device tree of the main window: the program's navigator of the devices view.
            var devices = engine.Frame.GetViews().OfType<INavigatorControl>().Single(n => n.PersistenceGuid == TypeGuidConstants.GUID_DEV_STRUCT_VIEW_GUID);
            IStructuredView view = SystemInstances.ObjectMgr.GetStructuredView(devices.ProjectHandle, devices.StructuredViewGuid);
            var hide = ComponentManager.Singleton.CreateInstance<ICustomizedStandardCommand>(new Guid("{5F4E49EF-57AE-4ADE-B095-C389A39347EC}"));
            var original = new HostCommand();

            devices.SelectedSVNodes = new[] { view.GetNode(drive) };
            Assert.False(hide.IsVisible(true, original));
            devices.SelectedSVNodes = new[] { view.GetNode(other) };
            Assert.True(hide.IsVisible(true, original));
            devices.SelectedSVNodes = new ISVNode[0];
            Assert.False(hide.IsVisible(true, original));
            engine.Frame.Form.Dispose();
            engine.Frame = null;
        }

        class Result : IValidationResult
        {
            public IList<IMessage> Messages { get; } = new List<IMessage>();
            public void AddMessage(IMessage message) => Messages.Add(message);
        }

        /// <summary>The host's add-axis command (visible where the host offers it).</summary>
        class HostCommand : IStandardCommand
        {
            public Guid Category => Guid.Empty;
            public string Name => "Add SoftMotion axis";
            public string Description => Name;
            public string ToolTipText => Name;
            public System.Drawing.Icon SmallIcon => null;
            public System.Drawing.Icon LargeIcon => null;
            public string[] BatchCommand => new string[0];
            public string[] CreateBatchArguments() => new string[0];
            public void ExecuteBatch(string[] arguments) { }
            public void AddedToUI() { }
            public void RemovedFromUI() { }
            public bool Enabled => true;
            public bool IsVisible(bool bContextMenu) => true;
        }
    }
}
