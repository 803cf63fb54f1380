/*
 * Binding for one custom request row of an outstation, carrying object variation, qualifier,
 * start, stop, count, polling period and an optional diagnostic variable. The qualifier is stored
 * through QualifierDD, which works out the 8-bit versus 16-bit width from Start, Stop and Count
 * each time it is read. The grid shows and verifies the plain Qualifier instead. The diagnostic
 * name lives in a MappingVariable that the constructor creates and SetDeviceBinding ties to the
 * meta object, and SuspendReload and ResumeReload forward to it.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeBase.Debugging;
using CodeBase.DeviceBinding;
using CodeBase.Verifiers;
using Dnp3.Client.Bindings.Verifiers;
using CodeBase.Mappings;
using IEC61131Verifiers = CodeBase.Mappings.Verifiers;
using CodeBaseUI.Grid;
using ImportExport.Attributes;

namespace Dnp3.Client.Bindings
{
    [DeviceBind("1026 8002", "0")]
    [ConnectorBind("Nexto.DNP3_CLIENT")]
    [ParametersListHeader(40000)]
    [DeviceExportable("DnpClientOutstationCustomRequest")]
    public class OutstationCustomRequestBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
    {
        public IMetaObject MetaObject { get; private set; }
        public int Index { get; set; }

        [ParameterBind("ObjectVariation")]
        [VisibleInGrid()]
        [PositionId(40002, 1)]
        [Exportable]
        public int ObjectVariation { get; set; }
        /// <summary>
        /// On read, Range gives Range8Bits only when both Start and Stop are at most 255, Count
        /// gives Count8Bits when Count is at most 255, and anything else gives All. Example: Range
        /// with Start 10 and Stop 300 reads as Range16Bits. On write, only the family is kept, so
        /// the width is always recomputed from the current numbers. Values outside the five handled
        /// members leave Qualifier unchanged.
        /// </summary>
        [ParameterBind("Qualifier")]
        public Dnp3QualifierDD QualifierDD
        {
            get
            {
                var result = Dnp3QualifierDD.All;
                if (Qualifier == Dnp3Qualifier.Range)
                {
                    if (Start <= _max8bitsIntValue && Stop <= _max8bitsIntValue)
                    {
                        result = Dnp3QualifierDD.Range8Bits;
                    }
                    else
                    {
                        result = Dnp3QualifierDD.Range16Bits;
                    }
                }
                if (Qualifier == Dnp3Qualifier.Count)
                {
                    if (Count <= _max8bitsIntValue)
                    {
                        result = Dnp3QualifierDD.Count8Bits;
                    }
                    else
                    {
                        result = Dnp3QualifierDD.Count16Bits;
                    }
                }

                return result;
            }
            set
            {
                if (value == Dnp3QualifierDD.All)
                {
                    Qualifier = Dnp3Qualifier.All;
                }
                if (value == Dnp3QualifierDD.Range8Bits || value == Dnp3QualifierDD.Range16Bits)
                {
                    Qualifier = Dnp3Qualifier.Range;
                }
                if (value == Dnp3QualifierDD.Count8Bits || value == Dnp3QualifierDD.Count16Bits)
                {
                    Qualifier = Dnp3Qualifier.Count;
                }
            }
        }
        /// <summary>
        /// This property is not bound to a parameter itself; it reaches storage through
        /// QualifierDD, which is bound to the "Qualifier" parameter this description names.
        /// </summary>
        [PositionId(40002, 2)]
        [PropertyDescription(ParameterSubElementName = "Qualifier")]
        [VisibleInGrid]
        [QualifierVerifier]
        [Exportable]
        public Dnp3Qualifier Qualifier { get; set; }
        /// <summary>
        /// Start, Stop and Count carry verifiers keyed by their own column numbers 3, 4 and 5,
        /// matching their PositionId columns in position 40002.
        /// </summary>
        [ParameterBind("Start")]
        [VisibleInGrid]
        [ReadOnlyPropertyVerifier(3)]
        [ObfuscatedPropertyVerifier(3)]
        [PositionId(40002, 3)]
        [Exportable]
        public int Start { get; set; }
        [ParameterBind("Stop")]
        [VisibleInGrid]
        [RangeStopVerifier]
        [ReadOnlyPropertyVerifier(4)]
        [ObfuscatedPropertyVerifier(4)]
        [PositionId(40002, 4)]
        [Exportable]
        public int Stop { get; set; }
        [ParameterBind("Count")]
        [VisibleInGrid]
        [ReadOnlyPropertyVerifier(5)]
        [ObfuscatedPropertyVerifier(5)]
        [PositionId(40002, 5)]
        [Exportable]
        public int Count { get; set; }
        [ParameterBind("Period")]
        [VisibleInGrid]
        [PositionId(40002, 6)]
        [Exportable]
        public int Polling { get; set; }
        [PropertyDescription(ParameterSubElementName = "Diagnostic")]
        [PositionId(40002, 7)]
        [IEC61131Verifiers.MappingVariableNameVerifier("DiagnosticMappingVariable", AcceptEmptyValue = true)]
        [IEC61131Verifiers.DiagnosticsVerifierAttribute(40002, 7)]
        [VisibleInGrid]
        [Exportable]
        public string DiagnosticVariable
        {
            get { return DiagnosticMappingVariable.VariableName; }
            set { DiagnosticMappingVariable.VariableName = value; }
        }
        /// <summary>
        /// Set only in the constructor, so DiagnosticVariable and DiagnosticAccessName can read and
        /// write through it at any time.
        /// </summary>
        [ParameterBind("Diagnostic")]
        [MappingVariableAccessProvider]
        public MappingVariable DiagnosticMappingVariable { get; private set; }
        public string DiagnosticAccessName
        {
            get { return DiagnosticMappingVariable.AccessName; }
            set { DiagnosticMappingVariable.AccessName = value; }
        }
        public OutstationCustomRequestBinding()
        {
            DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true);
        }
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            DiagnosticMappingVariable.SetMetaObject(metaObject);
        }

        public void SuspendReload()
        {
            DiagnosticMappingVariable.SuspendPropertyReload();
        }
        public void ResumeReload()
        {
            DiagnosticMappingVariable.ResumePropertyReload();
        }

        /// <summary>
        /// Largest value that fits in 8 bits (255); QualifierDD uses it to choose between the 8-bit
        /// and 16-bit qualifier forms.
        /// </summary>
        private readonly int _max8bitsIntValue = 0xFF;
    }
}
