using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.ViewModel;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Resources;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using Xunit;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Tests
{
    /// <summary>
    /// Job: the compile checks of the function cards (their configuration values, their Modbus data exchanges) and of the
    /// number of network I/O modules under a controller's remote bus master.
    /// </summary>
    public class ValidatorTests
    {
        internal static readonly Guid SERIAL_VALUES = new Guid("{AAD3BB76-7AFB-43BD-8022-D30422DF9F2C}");
        internal static readonly Guid CANOPEN_VALUES = new Guid("{421AC858-4A72-4E21-BEC4-878D01E4B84C}");
        internal static readonly Guid EXCHANGES = new Guid("{AD91A9AC-A565-48D6-9D91-6F31B2EF53F0}");
        internal static readonly Guid NIO_COUNT = new Guid("{F537B903-7FDE-42BA-B05B-78F4DECE9FAF}");

        internal static ICompileValidator Validator(Guid guid) => ComponentManager.Singleton.CreateInstance<ICompileValidator>(guid);

        /// <summary>The texts of the messages the validator gives the device (empty when it passes).</summary>
        internal static string[] Check(Guid validator, Cards cards, Guid device)
        {
            var result = new ValidationResult();
            bool passed = Validator(validator).ValidateAfterCompile(cards.Read(device), result);
            Assert.Equal(passed, result.Messages.Count == 0);
            Assert.All(result.Messages, m => Assert.Equal(Severity.Error, m.Severity));
            return result.Messages.Select(m => m.Text).ToArray();
        }

        [Fact]
        public void CardValuesOutOfTheirRange_AndExchangesThatDisagree_FailTheCompile()
        {
            var cards = new Cards();
            Assert.Equal(4, ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICompileValidator).FullName)
                .Count(g => ComponentManager.Singleton.CreateInstance(g).GetType().Assembly == typeof(Constants).Assembly));
            Guid card = cards.Card(Cards.F485);
            Assert.Equal(MatchCode.Device, Validator(SERIAL_VALUES).GetMatch(cards.Read(card).DeviceIdentification));
            Assert.Empty(Check(SERIAL_VALUES, cards, card));

            cards.Set(card, 2, (2, "0"), (5, "0"));
            Assert.Equal(new[] { Resource.TRANSMISSION_MODE_EMPTY_ERROR, string.Format(Resource.VALUE_RANGE, 1, 247) }, Check(SERIAL_VALUES, cards, card));

            FModbusConfigVM page = EditorTests.Page(cards, card);
            page.DataExchangeEnable = true;
            EditorTests.AddExchange(cards, card, page, 2, 0x10, 4);
            EditorTests.AddExchange(cards, card, page, 3, 0x40, 2);
            Assert.Empty(Check(EXCHANGES, cards, card));
            IModbusExchangeModel second = page.ModbusChannelItems[1];
            second.CycleTime = 500;
            page.ModbusExchangeService.UpdateSlaveChannel(cards.Connector(card), second);
            Assert.Equal(new[] { string.Format(Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, "Exchange 1", string.Format(Resource.VALIDATOR_ERROR_MSG_INVALID_CYCLE_TIME, 500)) },
                Check(EXCHANGES, cards, card));
        }
    }

    /// <summary>Rules of the compile checks.</summary>
    public class ValidatorRulesTests
    {
        [Fact]
        public void CANopenCard_IsCheckedByItsOwnValidator_ItsStationWithinOneTo127()
        {
            var cards = new Cards();
            Guid canopen = cards.Card(Cards.FCOPM);
            Guid serial = cards.Card(Cards.F232);
            Assert.Equal(MatchCode.Unknown, ValidatorTests.Validator(ValidatorTests.CANOPEN_VALUES).GetMatch(cards.Read(serial).DeviceIdentification));
            Assert.Equal(MatchCode.Unknown, ValidatorTests.Validator(ValidatorTests.SERIAL_VALUES).GetMatch(cards.Read(canopen).DeviceIdentification));

            cards.Set(canopen, 2, (3, "128"));
            Assert.Equal(new[] { string.Format(Resource.VALUE_RANGE, 1, 127) }, ValidatorTests.Check(ValidatorTests.CANOPEN_VALUES, cards, canopen));
        }

        [Fact]
        public void CardBelowADisabledController_IsNotChecked()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F232);
            cards.Set(card, 2, (5, "0"));
            cards.Change(cards.Controller, device => device.Disable = true);

            Assert.Empty(ValidatorTests.Check(ValidatorTests.SERIAL_VALUES, cards, card));
        }

        [Fact]
        public void ExchangesOfOneStation_MustNameOneRemoteDeviceType_AndTheirInputsFitTheIOMapping()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F232);
            FModbusConfigVM page = EditorTests.Page(cards, card);
            page.DataExchangeEnable = true;
            EditorTests.AddExchange(cards, card, page, 2, 0x10, 60);
            EditorTests.AddExchange(cards, card, page, 2, 0x100, 60);
            IModbusExchangeModel second = page.ModbusChannelItems[1];
            ((Models.ModbusExchangeModel)second).RemoteDeviceType = "OtherDevice";
            page.ModbusExchangeService.UpdateSlaveChannel(cards.Connector(card), second);

            string[] messages = ValidatorTests.Check(ValidatorTests.EXCHANGES, cards, card);

            Assert.Contains(string.Format(Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, "Exchange 1", Resource.VALIDATOR_ERROR_MSG_INVALID_REMOTE_DEV_TYPE), messages);
            Assert.Contains(string.Format(Resource.VALIDATOR_ERROR_MSG_INPUT_EXCEED_IO_MAPPING, 100), messages);
        }

        [Fact]
        public void ExchangeReadingMoreRegistersThanTheRemoteDeviceAllows_FailsTheCompile()
        {
            var cards = new Cards();
            Guid card = cards.Card(Cards.F232);
            FModbusConfigVM page = EditorTests.Page(cards, card);
            page.DataExchangeEnable = true;
            EditorTests.AddExchange(cards, card, page, 2, 0x10, 101);

            string[] messages = ValidatorTests.Check(ValidatorTests.EXCHANGES, cards, card);

            Assert.Contains(string.Format(Resource.VALIDATOR_ERROR_MSG_CHANNEL_NAME, "Exchange 0",
                string.Format(Resource.VALIDATOR_ERROR_MSG_IS_INVALID, Resource.MODBUS_CHANNEL_READ_LENGTH, string.Format(Resource.LENGTH_OUT_OF_RANGE, 0, 100))), messages);
        }

        [Fact]
        public void MoreThanFourNetworkIOModulesBelowTheRemoteBusMaster_FailTheCompileAtTheController()
        {
            var cards = new Cards();
            Guid master = cards.Master();
            Assert.Equal(MatchCode.Common, ValidatorTests.Validator(ValidatorTests.NIO_COUNT).GetMatch(cards.Read(master).DeviceIdentification));
            var validator = new NetworkIOCountCheck();
            for (int i = 0; i < 4; i++)
                cards.Add(master, Cards.NIO_TYPE, Cards.NIO_ID, "NIO" + i);
            Assert.True(validator.ValidateAfterCompile(cards.Read(master), new ValidationResult()));

            // A fifth one can only come in by a way that passes the adding checks (here: the checkers are asked by the
            // object manager's adding event, so it is added below another node and moved).
            Guid fifth = cards.Add(cards.Controller, Cards.NIO_TYPE, Cards.NIO_ID, "NIO4");
            PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetProjectStructure(cards.Project.Handle).FindNode(fifth, true)
                .Move(PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetProjectStructure(cards.Project.Handle).FindNode(master, true), -1);

            var result = new ValidationResult();
            Assert.False(validator.ValidateAfterCompile(cards.Read(master), result));
            IMessage message = Assert.Single(result.Messages);
            Assert.Equal(string.Format(Resource.VALIDATOR_ERROR_MSG_EXCEED_MAXIMUM, "PLC", Cards.CONTROLLER_TYPE, Cards.CONTROLLER_ID, 4), message.Text);
            Assert.Equal(cards.Controller, message.ObjectGuid);
        }
    }
}
