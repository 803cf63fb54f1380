using System;
using System.Collections.Generic;
using System.Linq;
using ALDARIO.Combivis.Utilities;
using ALDARIO.ParameterModel.ViewModel.Enums;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.ParameterModel.ViewModel.PlainTexts;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace ALDARIO.Combivis.AddOns.Studio.Tests
{
    public class CodeGeneratorTests
    {
        static readonly Guid GUID_EnumToStringCommand = new Guid("{17DF1DDE-CC31-4912-975F-3D898A1F4F87}");

        class EnumDut : IDUTObject
        {
            public IMetaObject MetaObject { get; set; }
            public object Interface { get; } = new PELTELOR.ElreVia.StandIn.TextVarDeclObject();
        }

        class Navigator : IView, INavigatorControl
        {
            public Guid StructuredViewGuid => Guid.Empty;
        }

        // Job: "Enum to string" context command, offered for one enumeration selected in the navigator.
        // (Its generation needs the host scanner that reports key words and symbols as one "Reserved"
        // token type; the stand-in scanner tells them apart, so only the offer is run here.)
        [Fact]
        public void EnumToString_IsOfferedInTheContextMenuOfOneSelectedDataType()
        {
            HostStart.WithProjectAndFrame(project =>
            {
                var dut = new EnumDut();
                ((ITextVarDeclObject)dut.Interface).TextDocument.Text = "TYPE E_Mode :\n(\n\tIdle,\n\tRun := 5\n);\nEND_TYPE\n";
                Guid dutGuid = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), dut, "E_Mode", -1);
                var navigator = new Navigator();
                SystemInstances.Engine.Frame.ActiveView = navigator;
                var command = (IStandardCommand)SystemInstances.Engine.CommandManager.GetCommand(GUID_EnumToStringCommand);
                Assert.False(command.IsVisible(true));

                navigator.SelectedSVNodes = SystemInstances.ObjectMgr.GetProjectStructure(project.Handle).GetNodes().Cast<ISVNode>().Where(n => n.ObjectGuid == dutGuid).ToArray();

                Assert.True(command.IsVisible(true));
                Assert.False(command.IsVisible(false));
            });
        }

        class Device : IXML_DeviceViewModel
        {
            public int ConfigID => 7;
            public string TypeName => "F6";
        }

        class Parameter : IXML_ParameterBaseViewModel
        {
            // members of the description that part 091 reads (not used here)
            public int Address => 0;
            public string LocalizedName => FullName;
            public bool IsDummy => false;
            public IXML_ParameterViewModel MainParameter => null;
            public int DefaultValue => 0;
            public bool IsWriteOnly => false;
            public bool IsWriteAlways => false;
            public bool IsReadOnlyForUpDownload => false;
            public bool IsSetProgrammable => false;
            public ALDARIO.ParameterModel.CANopenType CANopenType => ALDARIO.ParameterModel.CANopenType.VAR;
            public bool IsOperatorParameter => false;
            public string DeviceValueToString(int deviceValue) => deviceValue.ToString();
            public ALDARIOParameterType ParameterType => ALDARIOParameterType.Word;
            public SpecialDisplayFormat DisplayFormat => SpecialDisplayFormat.DEFAULT;
            public bool IsSigned => false;
            public bool IsHexDisplay => false;
            public int HexPlaces => 0;
            public int DecimalPlaces => 0;
            public bool IsDecimalValueSupressed => false;
            public bool IsByteDecimalDisplay => false;
            public bool IsValueWithoutPlainTextNOTDisplayed => false;
            public string Unit => string.Empty;
            public IXML_PlainTextViewModel PlainText { get; set; }
            public CalculationModes CalculationMode => default(CalculationModes);
            public int Offset => 0;
            public int Multiplier => 1;
            public int Divisor => 1;
            public int LowerLimit => 0;
            public int UpperLimit => 0xFFFF;
            public double NormalizeValue(int deviceValue) => deviceValue;
            public string IDText => "ru.state";
            public string FullName => "Run state";
            public IXML_DeviceViewModel Device { get; } = new Device();
        }

        class PlainText : IXML_PlainTextViewModel
        {
            public IList<IXML_PlainTextDefinitionViewModel> PlainTextDefinitions { get; } = new List<IXML_PlainTextDefinitionViewModel>();
        }

        class Definition : IXML_PlainTextDefinitionViewModel
        {
            public int BitMask { get; set; }
            public string LocalizedName { get; set; }
            public IList<IXML_PlainTextSubDefinitionViewModel> SubDefinitions { get; } = new List<IXML_PlainTextSubDefinitionViewModel>();
        }

        class Entry : IXML_PlainTextSubDefinitionViewModel
        {
            public Entry(int value, string name) { Value = value; Name1 = LocalizedName = name; }
            public int Value { get; }
            public string LocalizedName { get; }
            public string Name1 { get; }
            public string Name2 => null;
            public string Name3 => null;
            public string Name4 => null;
            public string Name5 => null;
            public string Name6 => null;
            public string Name7 => null;
            public string Name8 => null;
        }

        // Job: the IEC code generator service adds a plain-text function for a parameter to the project.
        [Fact]
        public void CodeGenerator_AddsAPlainTextFunctionWithOneCasePerBitField()
        {
            HostStart.WithProjectAndFrame(project =>
            {
                var direction = new Definition { BitMask = 0x1, LocalizedName = "Direction" };
                direction.SubDefinitions.Add(new Entry(0, "fwd"));
                direction.SubDefinitions.Add(new Entry(1, "reverse"));
                var mode = new Definition { BitMask = 0x6, LocalizedName = "Mode" };
                mode.SubDefinitions.Add(new Entry(2, "jog"));
                var plainText = new PlainText();
                plainText.PlainTextDefinitions.Add(direction);
                plainText.PlainTextDefinitions.Add(mode);

                var generator = ComponentManager.Singleton.CreateInstance<IKEBIECCodeGenerator>(ALDARIOCommonConstants.GUID_KEBIECCodeGenerator);
                generator.AddPlaintextFunctionToProject(new Parameter { PlainText = plainText }, "GetPlainText_State");

                var function = (IPOUObject)HostStart.Find(project, "GetPlainText_State");
                // "reverse+jog" (11: the longest name of each field plus its '+', less the first '+') is shorter than the
                // fallback "Unknown value: 4294967295" (25), so the fallback sets the length.
                Assert.Contains("FUNCTION GetPlainText_State : STRING(25)", ((ITextVarDeclObject)function.Interface).TextDocument.Text);
                string body = ((ISTImplementationObject)function.Implementation).TextDocument.Text;
                Assert.Contains("CASE (value AND 16#00000001) OF //Bit-Mask for definition 'Direction'", body);
                Assert.Contains("\t16#00000001:\n\t\tGetPlainText_State := CONCAT(GetPlainText_State, '+reverse');", body);
                Assert.Contains("CASE (value AND 16#00000006) OF //Bit-Mask for definition 'Mode'", body);
                Assert.Contains("\tGetPlainText_State := DELETE(STR:= GetPlainText_State, LEN:= 1, POS:=1 ); //delete first '+'", body);
            });
        }
    }
}
