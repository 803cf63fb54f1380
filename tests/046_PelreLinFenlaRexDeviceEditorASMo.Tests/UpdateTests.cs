using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using Xunit;
using IDeviceMapping = PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping.IDeviceMapping;
using MappingMatch = PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping.MatchCode;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Tests
{
    /// <summary>
    /// Job: the device update and add rules of the function cards: a card updated to another serial card keeps its Modbus
    /// configuration and its data exchanges (the card's device mapping takes the new card), and an RS-485 card added in the
    /// second slot gets the local addresses of that slot (the product line's rule "AssignLocalAddress").
    /// </summary>
    public class UpdateTests
    {
        static T Plugin<T>() => ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<T>().Single(p => p.GetType().Assembly == typeof(Constants).Assembly);

        static IPSNode Node(Cards cards, Guid guid) => SystemInstances.ObjectMgr.GetProjectStructure(cards.Project.Handle).FindNode(guid, true);

        internal static PelreLin.FenlaRex.ModbusEditor.Channel.IModbusExchangeService Exchanges(int slot)
        {
            var service = ComponentManager.Singleton.CreateInstance<PelreLin.FenlaRex.ModbusEditor.Channel.IModbusExchangeService>(TypeGuidConstants.GUID_MODBUS_EXCHANGE_SERVICE_GUID);
            service.Init(ChannelConstants.MAX_CHANNELS, slot == 1 ? 0x200u : 0u, slot == 1 ? 0x300u : 0x100u);
            return service;
        }

        [Fact]
        public void SerialCardUpdatedToAnother_KeepsItsSettingsAndExchanges_AndACardInTheSecondSlotTakesItsAddresses()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F232);
            cards.Set(card, 2, (6, "3"));
            FModbusConfigVM page = EditorTests.Page(cards, card);
            page.DataExchangeEnable = true;
            EditorTests.AddExchange(cards, card, page, 2, 0x10, 4);
            EditorTests.AddExchange(cards, card, page, 3, 0x40, 2);
            var mapping = ComponentManager.Singleton.CreateInstance<IDeviceMapping>(new Guid("{E9DDF2E9-10C3-47F5-A5DD-1E19FDFDEBF0}"));
            Assert.True(mapping.InitSourceDevice((IDeviceObject5)cards.Read(card), ""));
            Assert.Equal(MappingMatch.Special, mapping.GetMatch((IDeviceObject5)Cards.New(Cards.CARD_TYPE, Cards.F485), ""));

            var update = new PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdate(null, Node(cards, card),
                new Identification { Type = Cards.CARD_TYPE, Id = Cards.F485, Version = Cards.VERSION });
            IDeviceUpdater2 updater = Plugin<IDeviceUpdater2>();
            Assert.Equal(DeviceCategory.FunctionCard, updater.Category);
            updater.HandleBeforeUpdate(new[] { update });
            // The update itself (044's device converter): the card becomes a card of the new description at its place.
            SystemInstances.ObjectMgr.RemoveObject(cards.Project.Handle, card);
            SystemInstances.ObjectMgr.AddObject(cards.Project.Handle, cards.Controller, card, Cards.New(Cards.CARD_TYPE, Cards.F485), "Card", 0);
            updater.HandleAfterUpdate(update);

            IConnector connector = cards.Connector(card);
            Assert.Equal("3", Cards.Value(connector, 6));
            Assert.Equal("1", Cards.Value(connector, 3));
            Assert.Equal(new[] { "Exchange 0", "Exchange 1" }, Exchanges(0).LoadSlaveChannels(connector).Select(e => e.ChannelName));

            IDeviceObject second = Cards.New(Cards.CARD_TYPE, Cards.F485);
            Exchanges(0).CreateSlaveChannel(Cards.Connector(second), new Models.ModbusExchangeModel(Exchanges(0).LoadSlaveChannels(connector)[0]));
            Assert.Equal(0u, Exchanges(0).LoadSlaveChannels(Cards.Connector(second))[0].ReadLocalOffset);
            Guid added = cards.Add(cards.Controller, second, "Second card", 1);
            IModbusExchangeItem moved = Assert.Single(Exchanges(1).LoadSlaveChannels(cards.Connector(added)));
            Assert.Equal(0x200u, moved.ReadLocalOffset);
            Assert.Equal(0x300u, moved.WriteLocalOffset);
        }
    }

    /// <summary>Rules of the device update and of adding network I/O modules.</summary>
    public class UpdateRulesTests
    {
        [Fact]
        public void ModbusCardUpdatedFromAnSCMRSMode_ToACardWithoutIt_FallsBackToNoMode()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F422);
            cards.Set(card, 2, (2, "5"));
            IPSNode node = SystemInstances.ObjectMgr.GetProjectStructure(cards.Project.Handle).FindNode(card, true);
            var update = new PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdate(null, node,
                new Identification { Type = Cards.CARD_TYPE, Id = Cards.F485, Version = Cards.VERSION });
            var updater = ComponentManager.Singleton.CreateInstance<IDeviceUpdater2>(new Guid("{2C31698B-FDE8-48C7-814C-4E74F420F43E}"));
            updater.HandleBeforeUpdate(new[] { update });
            SystemInstances.ObjectMgr.RemoveObject(cards.Project.Handle, card);
            SystemInstances.ObjectMgr.AddObject(cards.Project.Handle, cards.Controller, card, Cards.New(Cards.CARD_TYPE, Cards.F485), "Card", 0);
            updater.HandleAfterUpdate(update);

            Assert.Equal("0", Cards.Value(cards.Connector(card), 2));
        }

        [Fact]
        public void SerialAndCANopenCards_AreMappedOnlyToEachOther_WithoutConvertingParameters()
        {
            Host.Start();
            IDeviceObject5 serial = (IDeviceObject5)Cards.New(Cards.CARD_TYPE, Cards.F232);
            IDeviceObject5 canopen = (IDeviceObject5)Cards.New(Cards.CARD_TYPE, Cards.FCOPM);
            var fcopm = ComponentManager.Singleton.CreateInstance<IDeviceMapping>(new Guid("{80693B4F-2D3A-4631-8C22-8FE46CC371EA}"));

            Assert.True(fcopm.InitSourceDevice(serial, ""));
            Assert.Equal(MappingMatch.Special, fcopm.GetMatch(canopen, ""));
            Assert.Equal(MappingMatch.Unknown, fcopm.GetMatch((IDeviceObject5)Cards.New(Cards.CARD_TYPE, Cards.F485), ""));
            Assert.True(fcopm.InitSourceDevice(canopen, ""));
            Assert.Equal(MappingMatch.Special, fcopm.GetMatch(serial, ""));
            Assert.False(fcopm.IsConvertible(null, null));
            Assert.False(fcopm.InitSourceDevice((IDeviceObject5)Cards.New(Cards.NIO_TYPE, Cards.NIO_ID), ""));
        }

        [Fact]
        public void FifthNetworkIOModuleBelowTheRemoteBusMaster_IsNotAdded()
        {
            var cards = new Cards();
            Guid master = cards.Master();
            for (int i = 0; i < 4; i++)
                cards.Add(master, Cards.NIO_TYPE, Cards.NIO_ID, "NIO" + i);

            var refusal = Assert.Throws<InvalidOperationException>(() => cards.Add(master, Cards.NIO_TYPE, Cards.NIO_ID, "NIO4"));

            Assert.Equal(string.Format(Resource.MAX_NUMBER, 4), refusal.Message);
            Assert.Equal(4, SystemInstances.ObjectMgr.GetObjectToRead(cards.Project.Handle, master).SubObjectGuids.Length);
            cards.Add(cards.Controller, Cards.NIO_TYPE, Cards.NIO_ID, "NIO elsewhere");
        }
    }
}
