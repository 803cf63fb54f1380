using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Models;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using Xunit;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Tests
{
    /// <summary>
    /// Job: the function card editor: its factory takes a card's connector 2 and creates the editor its configuration names;
    /// the communication page (a WPF view, not shown here) edits the card's settings and its Modbus data exchanges through
    /// its view model.
    /// </summary>
    public class EditorTests
    {
        static readonly Guid FACTORY = new Guid("{827C9ADC-5CDA-4657-9DFC-B4F74BAD8472}");

        /// <summary>The editor the factory creates for the card, in the card's device editor (its frame).</summary>
        internal static IConnectorEditor Editor(Cards cards, Guid card)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(FACTORY);
            IConnectorEditor editor = factory.Create(cards.Read(card), cards.Connector(card), null);
            editor.ConnectorId = 2;
            editor.ConnectorEditorFrame = cards.Frame(card);
            return editor;
        }

        internal static FModbusConfigVM Page(Cards cards, Guid card)
        {
            var viewModel = new FModbusConfigVM(new ConnectorContextBase(Editor(cards, card)));
            viewModel.Initialize();
            viewModel.Reload();
            return viewModel;
        }

        /// <summary>
        /// What the page does when the user confirms a new exchange (its dialog and the dialog's view model are WPF: its
        /// view model declares Visibility properties, which Mono cannot load): the exchange at the first free parameter, with
        /// the module's cycle time and timeout, and the list reloaded.
        /// </summary>
        internal static ModbusExchangeModel AddExchange(Cards cards, Guid card, FModbusConfigVM page, int station, uint readOffset, int readLength)
        {
            var exchange = new ModbusExchangeModel
            {
                ParamID = 10003 + (uint)page.ModbusChannelItems.Count, LineId = page.ModbusChannelItems.Count,
                ChannelName = "Exchange " + page.ModbusChannelItems.Count, IsEnabled = true, StationId = station, RemoteDeviceType = Cards.REMOTE_DEVICE,
                ReadAccessType = FCAccessType.ReadHoldingRegisters, ReadRemoteOffset = readOffset, ReadLength = readLength,
                WriteAccessType = FCAccessType.WriteMultipleRegisters, WriteRemoteOffset = 0x20, WriteLength = 2,
                CycleTime = page.CycleTime, Timeout = page.ConnectionTimeOut,
            };
            page.ModbusExchangeService.CreateSlaveChannel(cards.Connector(card), exchange);
            page.Initialize();
            return exchange;
        }

        [Fact]
        public void SerialCard_IsEditedByThePage_SettingsAndDataExchanges()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F485);
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(FACTORY);
            Assert.Equal(100, factory.GetMatch(cards.Read(card), cards.Connector(card)));
            Assert.Equal(-1, factory.GetMatch(cards.Read(card), cards.Connector(card, 1)));

            FModbusConfigVM page = Page(cards, card);
            Assert.Equal(new[] { "9600", "19200", "38400", "115200" }, page.BaudRateItems);
            Assert.Equal(TransMode.RTU, page.SelectTransMode);
            Assert.Equal("8", page.SelectDataBits);
            page.SelectBaudRate = "38400";
            Assert.Equal("2", Cards.Value(cards.Connector(card), 6));

            page.DataExchangeEnable = true;
            Assert.Equal("1", Cards.Value(cards.Connector(card), 3));
            AddExchange(cards, card, page, 5, 0x10, 4);
            IModbusExchangeModel shown = Assert.Single(page.ModbusChannelItems);
            Assert.Equal(5, shown.StationId);
            Assert.Equal(0x10u, shown.ReadRemoteOffset);
            Assert.Equal(0x000u, shown.ReadLocalOffset);
            Assert.Equal(0x100u, shown.WriteLocalOffset);

            var selected = new System.Collections.ArrayList { shown };
            page.ItemCopyCommand.Execute(selected);
            selected.Clear();
            page.ItemPasteCommand.Execute(selected);
            Assert.Equal(new[] { "Exchange 0", "Exchange 0" }, page.ModbusChannelItems.Select(c => c.ChannelName));
            var pasted = (IModbusExchangeModel)Assert.Single(selected);
            Assert.Equal(10004u, pasted.ParamID);
            Assert.Equal(4u, pasted.ReadLocalOffset);
        }
    }

    /// <summary>Rules of the communication pages and of the data exchanges that the editor rests on.</summary>
    public class EditorRulesTests
    {
        [Fact]
        public void CANopenCard_IsEditedByItsOwnPage_ProtocolAndStationOfItsConnector2()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.FCOPM);
            IConnectorEditor editor = EditorTests.Editor(cards, card);
            var page = new FCOPMConfigVM(new ConnectorContextBase(editor));
            page.Initialize();
            page.Reload();

            Assert.Equal(new[] { "CANopen master", "CANopen slave" }, page.ProtocolItems);
            Assert.Equal("CANopen master", page.SelectProtocol);
            Assert.Equal(127u, page.StationIdMaxVal);
            page.SelectProtocol = "CANopen slave";
            page.StationId = 9;
            Assert.Equal("1", Cards.Value(cards.Connector(card), 2));
            Assert.Equal("9", Cards.Value(cards.Connector(card), 3));
        }
        [Fact]
        public void DataExchangeSwitch_MovesTheIOMappingFromTheSlaveToTheExchanges_OnlyWhenTheUserAgrees()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F232);
            FModbusConfigVM page = EditorTests.Page(cards, card);
            EditorTests.AddExchange(cards, card, page, 2, 0x10, 4);
            IParameterSet parameters = cards.Connector(card).HostParameterSet;
            Assert.True(parameters.Contains(40001) && parameters.Contains(40002));

            Host.User.Answer = PELTELOR.ElreVia.Core.PromptResult.No;
            try
            {
                page.DataExchangeEnable = true;
            }
            finally
            {
                Host.User.Answer = PELTELOR.ElreVia.Core.PromptResult.Yes;
            }
            Assert.False(page.DataExchangeEnable);
            Assert.Equal("0", Cards.Value(cards.Connector(card), 3));

            page.DataExchangeEnable = true;
            parameters = cards.Connector(card).HostParameterSet;
            Assert.False(parameters.Contains(40001) || parameters.Contains(40002));
            Assert.Equal("std:ARRAY[0..3] OF WORD", ((IDataElement2)parameters.GetParameter(31002)).BaseType);
            Assert.Equal("std:ARRAY[0..1] OF WORD", ((IDataElement2)parameters.GetParameter(31003)).BaseType);
            Assert.Equal(AccessRight.None, parameters.GetParameter(5).GetAccessRight(false));

            page.DataExchangeEnable = false;
            parameters = cards.Connector(card).HostParameterSet;
            Assert.True(parameters.Contains(40001) && parameters.Contains(40002));
            Assert.False(parameters.Contains(31002) || parameters.Contains(31003));
        }

        [Fact]
        public void ExchangeThatReadsAndWritesNothing_IsNotCopied()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F232);
            FModbusConfigVM page = EditorTests.Page(cards, card);
            var empty = new ModbusExchangeModel { ParamID = 10003, ChannelName = "Empty", RemoteDeviceType = Cards.REMOTE_DEVICE, ReadLength = 0, WriteLength = 0 };
            page.ModbusExchangeService.CreateSlaveChannel(cards.Connector(card), empty);
            page.Initialize();
            Host.User.Shown.Clear();

            page.ItemCopyCommand.Execute(new System.Collections.ArrayList { page.ModbusChannelItems[0] });

            Assert.Equal(Resources.Resource.ERROR_MSG_CONTAIN_INVALID_CHANNEL, Assert.Single(Host.User.Shown));
        }

        [Fact]
        public void ExchangeMovedDown_TakesTheNextOnesParameterAndIOMapping_WithItsLocalAddresses()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F232);
            FModbusConfigVM page = EditorTests.Page(cards, card);
            EditorTests.AddExchange(cards, card, page, 2, 0x10, 4);
            EditorTests.AddExchange(cards, card, page, 3, 0x40, 2);

            var selected = new System.Collections.ArrayList { page.ModbusChannelItems[0] };
            page.MoveDownButtonClickCommand.Execute(selected);

            Assert.Equal(new[] { "Exchange 1", "Exchange 0" }, page.ModbusChannelItems.Select(c => c.ChannelName));
            Assert.Equal(new[] { 4u, 0u }, page.ModbusChannelItems.Select(c => c.ReadLocalOffset));
            Assert.Contains(selected.OfType<IModbusExchangeModel>(), c => c.ParamID == 10004u && c.ChannelName == "Exchange 0");
            IParameterSet parameters = cards.Connector(card).HostParameterSet;
            Assert.Equal("std:ARRAY[0..1] OF WORD", ((IDataElement2)parameters.GetParameter(31002)).BaseType);
            Assert.Equal("std:ARRAY[0..3] OF WORD", ((IDataElement2)parameters.GetParameter(31005)).BaseType);
        }

        [Fact]
        public void SerialFormat_ChangedThroughACombinationTheCardDoesNotList_StoresTheCombinationFinallyChosen()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F485);
            FModbusConfigVM page = EditorTests.Page(cards, card);

            // 8,N,1 to 7,E,1 passes through 7,N,1, which the card does not list.
            page.SelectDataBits = "7";
            page.SelectParity = page.ParityItems.Single(p => p.Parity == Parity.E);

            Assert.Equal("0", Cards.Value(cards.Connector(card), 7));
        }
    }
}
