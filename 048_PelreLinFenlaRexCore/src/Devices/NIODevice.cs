/*
 * Models an NIO device that can hold function cards, stored by slot number in FunctionCards. The
 * identity-based constructor asks DeviceRepo whether this device supports function cards, and
 * assumes it does when no property record is found. Cards are added whole through
 * UpdateFunctionCards, or rebuilt from raw identity values through UpdateFunctionCardInfo. The
 * latter creates the identity and the device through component factories. FindDevice also searches
 * these cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Devices
{
    class NIODevice : DeviceBase, INIODevice
    {
        #region Properties

        public IDictionary<int, IFunctionCard> FunctionCards { get; } = new Dictionary<int, IFunctionCard>();

        #endregion

        #region Constructor
        public NIODevice(IDiaDeviceIdentification id) : base(id)
        {
            IDiaDeviceProperty prop;
            if (DeviceRepo.GetDeviceProperty(id, out prop))
            {
                SupportFunctionCard = prop.SupportFunctionCards;
            }
            else
            {
                SupportFunctionCard = true;
            }
        }
        
        public NIODevice()
        {
            SupportFunctionCard = true;
        }
        #endregion

        #region Public methods
        public override IDevice FindDevice(Guid objectGuid)
        {
            // Checks the device's own tree first via the base class, then the cards by InstanceId;
            // returns null if neither matches.
            var dev = base.FindDevice(objectGuid);
            if (dev != null)
                return dev;

            return FunctionCards.Select(funcCard => funcCard.Value)
                .FirstOrDefault(card => card.InstanceId == objectGuid);
        }

        /// <summary>
        /// 更新功能卡信息，不关心ModuleId
        /// </summary>
        /// <param name="funcCard">新功能卡信息</param>
        public void UpdateFunctionCards(IFunctionCard funcCard)
        {
            if (funcCard == null)
                return;

            // Keyed by the card's own Position, so a card at an occupied position replaces the
            // previous one; null is ignored.
            FunctionCards[funcCard.Position] = funcCard;
        }

        public void UpdateFunctionCardInfo(int slot, int type, string id, string version, Guid instanceId)
        {
            IFunctionCard card;
            // Nothing changes when the slot already holds a card with the same type, id, version
            // and instance Guid. Otherwise the card is rebuilt, even if only the Guid differs.
            if (FunctionCards.TryGetValue(slot, out card))
            {
                if (DeviceTypeHelper.IsSameDevice(card.Id, type, id, version) && card.InstanceId == instanceId)
                {
                    return;
                }
            }

            //功能卡的设备类型当前不由registry决定
            var newId = DeviceIdFactory.Create(type, id, version, DeviceCategory.FunctionCard
                , ProductType.COMM_CARD, string.Empty, string.Empty, string.Empty);

            var newFuncCard = DeviceFactory.Create(newId) as IFunctionCard;

            // If the factory returns no IFunctionCard, the slot keeps whatever it held before.
            if (newFuncCard == null)
                return;

            newFuncCard.ParentId = InstanceId;
            newFuncCard.InstanceId = instanceId;
            FunctionCards[slot] = newFuncCard;
        }

        #endregion

        #region Others

        protected virtual IDeviceTypeHelper DeviceTypeHelper => APEnvironment.DeviceTypeHelper;

        protected IDiaDeviceIdentificationFactory DeviceIdFactory
        {
            get
            {
                return ComponentManager.Singleton.CreateInstance<IDiaDeviceIdentificationFactory>(
                    TypeGuidConstants.GUID_DEVICE_ID_FACTORY_TYPEGUID);
            }
        }

        public static IDeviceFactory2 DeviceFactory
        {
            get
            {
                return ComponentManager.Singleton.CreateInstance<IDeviceFactory2>(
                    TypeGuidConstants.GUID_DEVICE_FACTORY_TYPEGUID);
            }
        }

        #endregion
    }
}
