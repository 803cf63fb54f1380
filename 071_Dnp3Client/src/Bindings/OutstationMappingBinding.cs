/*
 * Binding for one mapping row of an outstation, linking a value variable and an optional quality
 * variable to a DNP static group and a starting DNP index. Size comes from the value variable, and
 * Range and the MapRange snapshot are derived from DnpIndex and Size each time they are read.
 * DnpIndexOffSet is internal because OutstationBinding's overlap verifier names the same column.
 * SetDeviceBinding attaches the meta object to both mapping variables, and the reload suspend and
 * resume calls forward to both.
 */
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeBase.Debugging;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using CodeBase.Verifiers;
using CodeBaseUI.Grid;
using Dnp3.Client.Bindings.Verifiers;
using ImportExport.Attributes;
using IEC61131Verifiers = CodeBase.Mappings.Verifiers;

namespace Dnp3.Client.Bindings
{
    [DeviceBind("1026 8002", "0")]
    [ConnectorBind("Nexto.DNP3_CLIENT")]
    [ParametersListHeader(10000)]
    [Point(10002, 0, 4)]
    [DeviceExportable("DnpClientOutstationMapping")]
    public class OutstationMappingBinding : IDeviceBinding, IDeviceIndexed, IMappingVariable, IMapRangeable, IPropertyReload
    {
        /// <summary>
        /// Column of DnpIndex inside position 10002. OutstationBinding's overlap verifier reads the
        /// same constant, so changing it moves both together.
        /// </summary>
        internal const short DnpIndexOffSet = 3;
        /// <summary>
        /// Column of StaticGroup inside position 10002, used only by its PositionId.
        /// </summary>
        private const short StaticGroupOffSet = 2;

        public IMetaObject MetaObject { get; private set; }
        public int Index { get; set; }
        [PropertyDescription(ParameterSubElementName = "VariableName")]
        [IEC61131Verifiers.MappingVariableNameVerifier(nameof(MappingVariable))]
        [PositionId(10002, 0)]
        [VisibleInGrid]
        [Exportable]
        public string ValueVariable
        {
            get { return MappingVariable.VariableName; }
            set { MappingVariable.VariableName = value; }
        }
        [ParameterBind("VariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable MappingVariable { get; private set; }
        public string AccessName
        {
            get { return MappingVariable.AccessName; }
            set { MappingVariable.AccessName = value; }
        }
        [ParameterBind("StaticGroup")]
        [VisibleInGrid]
        [PositionId(10002, StaticGroupOffSet)]
        [StaticObjectVerifier]
        [Exportable]
        public int StaticGroup { get; set; }
        [ParameterBind("DnpIndex")]
        [VisibleInGrid]
        [PositionId(10002, DnpIndexOffSet)]
        [IEC61131Verifiers.MaxRangeVerifier]
        [Exportable]
        public int DnpIndex { get; set; }
        [DisplayNameLocalized(typeof(Strings), nameof(Strings.OutstationMappingBinding_Size))]
        [PositionId(10002, 4)]
        [VisibleInGrid]
        [ReadOnlyPropertyAttribute]
        public int Size { get { return MappingVariable.Size; } }
        [DisplayNameLocalized(typeof(Strings), nameof(Strings.OutstationMappingBinding_Range))]
        [VisibleInGrid]
        [ReadOnlyPropertyAttribute]
        public string Range
        {
            // A Size of zero or less shows "-". Otherwise the last index is DnpIndex + Size - 1;
            // for example, DnpIndex 10 with Size 4 gives "10..13". Invariant culture keeps the
            // numbers free of locale formatting.
            get { return Size <= 0 ? "-" : string.Format(CultureInfo.InvariantCulture, "{0}..{1}", DnpIndex, DnpIndex + Size - 1); }
        }

        [PropertyDescription(ParameterSubElementName = "QualityVariableName")]
        [IEC61131Verifiers.MappingVariableNameVerifier(nameof(QualityMappingVariable), AcceptEmptyValue = true)]
        [PositionId(10002, 1)]
        [IEC61131Verifiers.QualityVerifier]
        [VisibleInGrid]
        [Exportable]
        public string QualityVariable
        {
            get { return QualityMappingVariable.VariableName; }
            set { QualityMappingVariable.VariableName = value; }
        }
        [ParameterBind("QualityVariableName")]
        [MappingVariableAccessProvider]
        public MappingVariable QualityMappingVariable { get; private set; }
        public string QualityAccessName
        {
            get { return QualityMappingVariable.AccessName; }
            set { QualityMappingVariable.AccessName = value; }
        }
        public string MappingVariableType
        {
            get { return MappingVariable.VariableType; }
        }

        /// <summary>
        /// Returns a new OutstationMapRange on every read, so it reflects the current row values,
        /// but later edits do not update a copy taken earlier.
        /// </summary>
        public MapRange MapRangeInformations
        {
            get
            {
                return new OutstationMapRange(this);
            }
        }

        /// <summary>
        /// Both variables exist from construction, so the pass-through properties work before
        /// SetDeviceBinding. The quality variable uses the same constructor flags as the diagnostic
        /// variables of the other bindings, and the value variable uses the default constructor.
        /// </summary>
        public OutstationMappingBinding()
        {
            MappingVariable = new MappingVariable();
            QualityMappingVariable = new MappingVariable(false, false, false, false, false, false, true);
        }
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            MappingVariable.SetMetaObject(metaObject);
            QualityMappingVariable.SetMetaObject(metaObject);
        }

        public void SuspendReload()
        {
            MappingVariable.SuspendPropertyReload();
            QualityMappingVariable.SuspendPropertyReload();
        }
        public void ResumeReload()
        {
            MappingVariable.ResumePropertyReload();
            QualityMappingVariable.ResumePropertyReload();
        }

        /// <summary>
        /// Copies the row into MapRange fields: the static group is the only grouping key, DnpIndex
        /// and Size give the covered span, and the row Index becomes RowOffset.
        /// </summary>
        private class OutstationMapRange : MapRange
        {
            public OutstationMapRange(OutstationMappingBinding mapping)
            {
                Grouping = new[] { mapping.StaticGroup };
                Index = mapping.DnpIndex;
                Size = mapping.Size;
                Range = mapping.Range;
                RowOffset = mapping.Index;
            }
        }
    }
}
