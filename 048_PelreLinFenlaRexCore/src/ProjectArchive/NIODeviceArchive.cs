/*
 * Archives a device that holds function cards and rebuilds it from the shared device archive list.
 * ConvertFrom runs the base container conversion and then stores each function card as a plain
 * DeviceArchive. Each card's GUID goes into DeviceGuidList, and the record is added to the shared
 * deviceArchives list. ConvertTo(deviceArchives) rebuilds the device and asks the device
 * repository whether it supports function cards. Only then does it recreate the cards in
 * DeviceGuidList order, turning missing records into empty slots. The four-list ConvertTo returns
 * null here; NIODeviceCopyArchive routes it to ConvertTo(deviceArchives).
 */
using PelreLin.FenlaRex.Core.Interface.Archive;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Linq;
using PelreLin.FenlaRex.Core.Devices;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.ProjectArchive
{
    /// <summary>
    /// To store NIODevice data
    /// </summary>
    [StorageVersion("1.4.0.0")]
    [TypeGuid("{B643E11E-F9EF-4599-9EFF-484A7761CE27}")]
    internal class NIODeviceArchive : DeviceContainerArchive, INIODeviceArchive
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NIODeviceArchive() { }

        /// <summary>
        /// Convert from INIODevice to INIODeviceArchive
        /// </summary>
        /// <param name="nioDevice">INIODevice to be converted from</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <param name="deviceArchives">List of all device archive.</param>
        /// <returns>Created INIODeviceArchive object.</returns>
        public INIODeviceArchive ConvertFrom(INIODevice nioDevice, 
            List<IPortArchive> portArchives, 
            List<IBridgeArchive> bridgeArchives,
            List<IDeviceArchive> deviceArchives)
        {
            if (nioDevice == null)
                return null;

            // The base conversion must succeed before any function card is archived.
            if (ConvertFrom(nioDevice, portArchives, bridgeArchives) == null)
                return null;

            // Reset on every call that gets this far, even when the device has no function cards.
            DeviceGuidList = new List<Guid>();
            try
            {
                // If FunctionCards is null, Any throws and the catch returns null.
                if (!nioDevice.FunctionCards.Any())
                {
                    return this;
                }

                // Cards are archived in the collection's enumeration order; the int key is not
                // stored, and ConvertTo renumbers the cards 1, 2, 3 by list order.
                foreach (KeyValuePair<int, IFunctionCard> p in nioDevice.FunctionCards)
                {
                    DeviceArchive da = new DeviceArchive();
                    // Function cards are stored as plain DeviceArchive records, so unlike IO
                    // devices no port or bridge records are added for them.
                    da = da.ConvertFrom(p.Value) as DeviceArchive;
                    if(da != null)
                    {
                        DeviceGuidList.Add(da.InstanceGuid);
                        if (!deviceArchives.Contains(da))
                        {
                            deviceArchives.Add(da);
                        }
                    }
                    
                }

                return this;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Convert to Device instance
        /// </summary>
        /// <param name="deviceArchives">List of all device archive.</param>
        /// <param name="portArchives">List of all port archive.</param>
        /// <param name="bridgeArchives">List of all bridge archive.</param>
        /// <param name="fieldbusArchives">List of all fieldbus archive.</param>
        public override IDevice ConvertTo(List<IDeviceArchive> deviceArchives, List<IPortArchive> portArchives, List<IBridgeArchive> bridgeArchives, List<IFieldbusArchive> fieldbusArchives)
        {
            // Every call on this type returns null through the four-list overload.
            return null;
        }

        /// <summary>
        /// Convert to INIODevice
        /// </summary>
        public INIODevice ConvertTo(List<IDeviceArchive> deviceArchives)
        {
            try
            {
                NIODevice device = this.ConvertTo<NIODevice>();

                if (device == null)
                    return null;

                // A device whose product type is Unknown is not rebuilt.
                if(device.Id.ProductType == ProductType.Unknown)
                    return null;

                IDiaDeviceProperty deviceProperty;
                // Without a repository entry for the identification, no device is returned.
                if (!DeviceRepo.GetDeviceProperty(device.Id, out deviceProperty))
                    return null;

                device.SupportFunctionCard = deviceProperty.SupportFunctionCards;

                // When the repository reports no function card support, DeviceGuidList is ignored
                // and no cards are rebuilt.
                if (device.SupportFunctionCard)
                {
                    //Create Function Cards of IOC device
                    int position = 1;
                    // Saved card GUIDs G1, G2, G3 give cards at positions 1, 2, 3; a GUID with no
                    // matching archive becomes an empty slot at its position.
                    foreach (Guid ioInstanceGuid in DeviceGuidList)
                    {
                        IDeviceArchive deviceArchive = deviceArchives.Find((IDeviceArchive devcieArchive) => {
                            return devcieArchive.InstanceGuid == ioInstanceGuid;
                        });

                        FunctionCard func = null;
                        if (deviceArchive == null)
                        {
                            func = MakeEmptySlot(ioInstanceGuid);
                        }
                        else
                        {
                            // A result that is not a FunctionCard becomes null, the next line then
                            // throws, and the catch returns null for the whole device.
                            func = deviceArchive.ConvertTo<FunctionCard>() as FunctionCard;
                        }
                        func.ParentId = InstanceGuid;
                        func.Position = position++;
                        // Each rebuilt card, including empty slots, is handed to the device one at
                        // a time with its position already set.
                        device.UpdateFunctionCards(func);
                    }
                }

                return device;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Make an empty slot with specified GUID
        /// </summary>
        protected FunctionCard MakeEmptySlot(Guid instanceGuid)
        {
            // The slot keeps the saved GUID so it can be matched to its project tree node.
            FunctionCard emptyFunc = new FunctionCard();
            emptyFunc.InstanceId = instanceGuid;

            try
            {
                IDeviceObject5 devObj = null;
                // A tree node with this GUID supplies the slot's display name and, if it has an
                // IDeviceObject5, its identification.
                IPSNode node = ProjectStructureHelper.FindNode(emptyFunc.InstanceId);
                if (node != null)
                {
                    emptyFunc.DisplayName = node.GetName();
                    devObj = DeviceObjectHelper.GetDeviceObject(node) as IDeviceObject5;
                }

                DiaDeviceIdentificationFactory idf = new DiaDeviceIdentificationFactory();
                if (devObj != null)
                {
                    // Uses the node's identification, marked as a communication card with the
                    // unknown DDF class, code and version.
                    emptyFunc.Id = idf.Create(devObj.DeviceIdentificationNoSimulation, DeviceCategory.FunctionCard, ProductType.COMM_CARD, FenlaRexConst.UNKOWN_DDF_PRODUCT_CLASS, FenlaRexConst.UNKOWN_DDF_PRODUCT_CODE, FenlaRexConst.UNKOWN_DDF_VERSION);
                }
                else
                {
                    // Without a device object, the empty-slot constants form the identification.
                    emptyFunc.Id = idf.Create(FenlaRexConst.EMPTY_SLOT_TYPE, FenlaRexConst.EMPTY_SLOT_ID, FenlaRexConst.EMPTY_SLOT_VERSION, DeviceCategory.FunctionCard, ProductType.COMM_CARD, FenlaRexConst.UNKOWN_DDF_PRODUCT_CLASS, FenlaRexConst.UNKOWN_DDF_PRODUCT_CODE, FenlaRexConst.UNKOWN_DDF_VERSION);
                }
            }
            catch
            {
                // The card is returned with whatever was set before the exception, so its Id may
                // be left unset.
                return emptyFunc;
            }

            return emptyFunc;
        }

        /// <summary>
        /// Property for IDiaDeviceRepository
        /// </summary>
        protected virtual IDiaDeviceRepository2 DeviceRepo { get { return APEnvironment.DiaDeviceRepo; } }

    }
}
