using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Validator;
using Xunit;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>The project tree validators of 044 and its parameter rules, created by the component model.</summary>
    public class ValidatorTests
    {
        static readonly Guid VALIDATOR_FACTORY = new Guid("{ADD2F3F1-E90E-478D-98A3-ED5679186353}");
        static readonly Guid VALIDATION_TARGET_CREATOR = new Guid("{502DEFCF-584E-4D6D-B070-4B37D947E45D}");
        static readonly Guid PARAMETER_VALIDATOR_CREATOR = new Guid("{05E4DA31-A335-4471-87B3-3720CA699725}");

        class PersistentList : IPersistentGVLObject4
        {
            readonly bool _bNewMode;
            internal PersistentList(bool bNewMode) { _bNewMode = bNewMode; }
            public IMetaObject MetaObject { get; set; }
            public PELTELOR.ElreVia.VarDeclObject.IVarDeclObject Interface => null;
            public bool IsNewMode() => _bNewMode;
        }

        /// <summary>A device object whose parameters are set by id.</summary>
        class Device : IDeviceObject
        {
            internal readonly Parameters Values = new Parameters();
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification => null;
            public IDeviceInfo DeviceInfo => null;
            public IConnectorCollection Connectors => null;
            public IParameterSet DeviceParameterSet => Values;
            public bool Disable { get; set; }
            public ICommunicationSettings CommunicationSettings => null;
        }

        class Parameters : IParameterSet
        {
            readonly List<IParameter> _parameters = new List<IParameter>();
            public int Count => _parameters.Count;
            public IParameter this[int nIndex] => _parameters[nIndex];
            public bool Contains(long lParameterId) => GetParameter(lParameterId) != null;
            public IParameter GetParameter(long lParameterId) => _parameters.FirstOrDefault(p => p.Id == lParameterId);
            public void RemoveParameter(long lParameterId) { _parameters.RemoveAll(p => p.Id == lParameterId); }
            public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
            {
                var parameter = new Parameter(lParameterId, stName);
                _parameters.Add(parameter);
                return parameter;
            }
            public IEnumerator GetEnumerator() => _parameters.GetEnumerator();
            internal void Set(long lParameterId, string stValue) => (GetParameter(lParameterId) ?? AddParameter(lParameterId, "P" + lParameterId, default(AccessRight), default(AccessRight), ChannelType.None, "DINT")).Value = stValue;
        }

        class Parameter : IParameter
        {
            internal Parameter(long lId, string stName) { Id = lId; VisibleName = stName; }
            public long Id { get; }
            public string Value { get; set; }
            public string DefaultValue => null;
            public string VisibleName { get; }
            public bool HasSubElements => false;
            public IDataElementCollection SubElements => null;
            public IDataElement this[string stIdentifier] => null;
            public ChannelType ChannelType => ChannelType.None;
            public AccessRight GetAccessRight(bool bOnline) => default(AccessRight);
            public bool Download => true;
        }

        static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        static IProject NewProject()
        {
            HostD.Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            return SystemInstances.Engine.Projects.CreateProject(location, "Validators", ProjectAttributes.Primary);
        }

        static IPSNode Node(IProject project, Guid objectGuid) => ObjectMgr.GetProjectStructure(project.Handle).FindNode(objectGuid, true);

        /// <summary>The node validators the program asks before a node without a device is moved (those that match its object type).</summary>
        static bool ValidateMove(IPSNode node, IPSNode newParent, IValidationResult result)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IValidatorFactory>(VALIDATOR_FACTORY);
            return factory.GetValidators<INodeValidator>()
                .Where(validator => validator.GetMatch(node.ObjectType) > MatchCode.Unknown)
                .OfType<IBeforeMoveValidator>()
                .All(validator => validator.ValidateBeforeMove(node, newParent, result));
        }

        [Fact]
        public void PersistentList_InTheNewMode_CannotBeMoved_NorAnyNodeBelowAPlcLogicWhoseApplicationUsesIt()
        {
            IProject project = NewProject();
            Guid plcLogic = ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.PlcLogicObject(), "Plc Logic", -1);
            Guid application = ObjectMgr.AddObject(project.Handle, plcLogic, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application", -1);
            Guid newModeList = ObjectMgr.AddObject(project.Handle, application, Guid.NewGuid(), new PersistentList(true), "PersistentVars", -1);
            Guid otherPlcLogic = ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.PlcLogicObject(), "Plc Logic 2", -1);
            Guid otherApplication = ObjectMgr.AddObject(project.Handle, otherPlcLogic, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "Application 2", -1);
            Guid oldModeList = ObjectMgr.AddObject(project.Handle, otherApplication, Guid.NewGuid(), new PersistentList(false), "PersistentVars 2", -1);

            var refused = new ValidationResult();
            Assert.False(ValidateMove(Node(project, newModeList), Node(project, otherApplication), refused));
            Assert.Equal(Severity.Error, Assert.Single(refused.Messages).Severity);

            var refusedTarget = new ValidationResult();
            Assert.False(ValidateMove(Node(project, oldModeList), Node(project, plcLogic), refusedTarget));
            Assert.Single(refusedTarget.Messages);

            var allowed = new ValidationResult();
            Assert.True(ValidateMove(Node(project, oldModeList), Node(project, otherPlcLogic), allowed));
            Assert.Empty(allowed.Messages);
        }

        static IParameterValidator Rule(string stJson, object context)
        {
            HostD.Start();
            var targets = ComponentManager.Singleton.CreateInstance<IValidationTargetCreator>(VALIDATION_TARGET_CREATOR);
            var validators = ComponentManager.Singleton.CreateInstance<IParameterValidatorCreator>(PARAMETER_VALIDATOR_CREATOR);
            return validators.Create(targets.Create(JsonConvert.DeserializeObject<Dictionary<string, object>>(stJson), context));
        }

        [Fact]
        public void RangeRule_WithABoundBoundToTheContext_ChecksTheParameterAgainstBothBounds()
        {
            IParameterValidator rule = Rule("{ 'param_id': 7, 'expect_value': { 'range': { 'data_type': 'T_DINT', 'min': '-5', 'max': '{Limit}' } } }", new { Limit = 100 });
            var device = new Device();

            device.Values.Set(7, "100");
            Assert.True(rule.Validate(device, out string inRange));
            Assert.Null(inRange);
            device.Values.Set(7, "101");
            Assert.False(rule.Validate(device, out string above));
            Assert.Contains("101", above);
            device.Values.Set(7, "-6");
            Assert.False(rule.Validate(device, out _));
            device.Values.Set(7, "ten");
            Assert.False(rule.Validate(device, out string notANumber));
            Assert.NotNull(notANumber);
            // A parameter the device lacks is not checked.
            Assert.True(rule.Validate(new Device(), out _));
        }

        [Fact]
        public void EnumAndBooleanRules_AcceptOnlyTheirValues()
        {
            IParameterValidator modes = Rule("{ 'param_id': 3, 'expect_value': { 'enum': [ { 'name': 'Fast', 'value': '1' }, { 'name': 'Slow', 'value': '2' } ] } }", new object());
            IParameterValidator enabled = Rule("{ 'param_id': 4, 'expect_value': { 'boolean': '1' } }", new object());
            var device = new Device();
            device.Values.Set(3, "2");
            device.Values.Set(4, "TRUE");

            Assert.True(modes.Validate(device, out _));
            Assert.True(enabled.Validate(device, out _));

            device.Values.Set(3, "3");
            device.Values.Set(4, "0");
            Assert.False(modes.Validate(device, out string notAMode));
            Assert.Contains("Fast, Slow", notAMode);
            Assert.False(enabled.Validate(device, out _));
        }

        [Fact]
        public void Rule_WithoutAKnownKind_GivesNoValidator()
        {
            Assert.Null(Rule("{ 'param_id': 3, 'expect_value': { 'pattern': 'x*' } }", new object()));
        }
    }
}
