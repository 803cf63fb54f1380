/*
 * Reads the scaling of an axis from the SDO list of its parent drive, and lets that scaling be
 * edited. The constructor records only the parent object's guid. LoadConfiguration must run before
 * anything else touches the drive, because it creates the drive provider, loads the base data and
 * the SDO count, and then calls LoadFromSDO. LoadFromSDO fills the encoder fields and the cached
 * ScalingIncs string, using the axis-side EncoderConnected flag to choose the multiplier. The
 * ScalingIncs setter later replaces that cache and pushes integer values into the inherited ratio.
 */
using System;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Globalization;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftDrive.Model
{
    class VelPosAxisTransMechConfig : TransMechConfig
    {
        /// <summary>
        /// Provider for the parent drive object. It stays null until LoadConfiguration creates it,
        /// so NumOfSDO and LoadFromSDO depend on that call having run.
        /// </summary>
        IDeviceObjectProvider2 _driveDevObjProvider;
        IDeviceObjectProvider2 _devObjProvider;
        private Guid _driveObjectGuid;

        protected SDOParamConfig _encoderPulsesPerRevolution;
        public SDOParamConfig _encoderTypeSelection;
        private UInt16Component _numOfSDO;
        /// <summary>
        /// Cached scaling text. While it is non-null, LoadFromSDO returns at once, so the SDO list
        /// is read again only after a search that found no pulses-per-revolution entry and left it
        /// null.
        /// </summary>
        private string _scalingIncs;

        public VelPosAxisTransMechConfig(IDeviceObjectProvider2 devObjProvider, string devObjIdentifier) : base(devObjProvider, devObjIdentifier)
        {
            _devObjProvider = devObjProvider;
            // The drive is the parent of this axis object. Only its guid is kept here, and the
            // provider for it is built later in LoadConfiguration.
            _driveObjectGuid = APEnvironment.ObjectHelper.GetParentGuid(devObjProvider.ProjectHandle, devObjProvider.GetDeviceObjectToRead(null, true).MetaObject.ObjectGuid);
        }

        public override void LoadConfiguration()
        {
            // A new provider is built on each load, before LoadFromSDO reads through it.
            _driveDevObjProvider = new DeviceObjectProvider(_devObjProvider.ProjectHandle, _driveObjectGuid, true);
            LoadConfigData();
            _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_driveDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID), false);
            _numOfSDO.LoadConfigData();
            LoadFromSDO();
        }

        private ushort NumOfSDO
        {
            set
            {
                // Rebuilds the SDO-count component against the current drive provider before
                // writing, so the value goes to the drive loaded most recently.
                _numOfSDO = new UInt16Component(new ConnectorParameterProvider(_driveDevObjProvider, null, Constants.DRIVE_CONNECTOR_ID, Constants.NUMBER_OF_SDO_ID), false);
                _numOfSDO.Value = value;
            }
        }

        private void LoadFromSDO()
        {

            if (_scalingIncs != null)
            {
                return;
            }

            bool pulsePerRevFound = false;

            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            foreach (IConnector aConnector in _driveDevObjProvider.GetDeviceObjectToRead(null, true).Connectors)
            {
                if (aConnector.ConnectorId.Equals(Constants.DRIVE_CONNECTOR_ID))
                {
                    // Without an SDO start parameter on the drive connector, the whole connector
                    // search stops and the method falls through to clear the cached values.
                    if (!aConnector.HostParameterSet.Contains(Constants.SDO_START_ID))
                    {
                        break;
                    }
                    var sdoList = Utility.BuildUpSDOParamList(aConnector);
                    // Refreshed before the entries are scanned, because the pulses-per-revolution
                    // branch below reads EncoderConnected.
                    UpdateEncoderConnected(_devObjProvider);

                    foreach (IParameter aEntry in sdoList)
                    {
                        IDataElement idxElem = aEntry.SubElements["Index"];
                        IDataElement subidxElem = aEntry.SubElements["Subindex"];

                        if (idxElem != null && subidxElem != null)
                        {
                            object idx, subidx;
                            TypeClass sourceTypeClass;
                            // Index and subindex are IEC literals. They are converted to integers,
                            // then parsed as UInt16 and Byte so they compare by value whatever
                            // integer type the converter returned.
                            converterFromIEC.GetInteger(idxElem.Value, out idx, out sourceTypeClass);
                            string idxStr = idx.ToString();
                            converterFromIEC.GetInteger(subidxElem.Value, out subidx, out sourceTypeClass);
                            string subidxStr = subidx.ToString();

                            // Index 12298, subindex 2 holds pulses per revolution. With an encoder
                            // connected the scaling is four times that value, so 1000 gives
                            // "4000"; without one it gives "1000".
                            if (UInt16.Parse(idxStr).Equals((ushort)12298) && Byte.Parse(subidxStr).Equals((byte)2))
                            {
                                _encoderPulsesPerRevolution = new SDOParamConfig(_driveDevObjProvider, null, aEntry.Id, false);
                                if (EncoderConnected)
                                {
                                    _scalingIncs = (_encoderPulsesPerRevolution.SDOValue * 4).ToString();
                                }
                                else
                                {
                                    _scalingIncs = _encoderPulsesPerRevolution.SDOValue.ToString();
                                }
                                pulsePerRevFound = true;
                            }
                            else if (UInt16.Parse(idxStr).Equals((ushort)12298) && Byte.Parse(subidxStr).Equals((byte)1))
                            {
                                _encoderTypeSelection = new SDOParamConfig(_driveDevObjProvider, null, aEntry.Id, false);
                                EncoderTypeSelection = _encoderTypeSelection.SDOValue;
                            }
                        }
                    }
                }
            }
            // Clearing both when no entry is found lets the next LoadConfiguration search the SDO
            // list again.
            if (!pulsePerRevFound)
            {
                _encoderPulsesPerRevolution = null;
                _scalingIncs = null;
            }
        }

        public override string ScalingIncs
        {
            set
            {
                _scalingIncs = value;
                // The text is stored and the event raised even for non-numeric input. Only a value
                // that parses as Int32, such as "4000", reaches the inherited _ScalingIncs and the
                // ratio update.
                TriggerEvent();
                
                if (Int32.TryParse(value, out int numValue))
                {
                    _ScalingIncs.Value = numValue;
                    UpdateRatioPara(Convert.ToInt32(numValue, CultureInfo.CurrentCulture));
                }
            }

            get
            {
                return _scalingIncs;
            }
        }

        public UInt32 EncoderTypeSelection
        {
            set;
            get;
        }

        public bool EncoderConnected
        {
            get;
            set;
        }
        public void UpdateEncoderConnected(IDeviceObjectProvider devObjProvider)
        {
            var connector = Utility.GetConnector(devObjProvider.GetDeviceObjectToRead(null, false), Constants.AXIS_CONNECTOR_ID);
            // Reads axis connector parameter 2147483659. Only a value equal to the exact string
            // "TRUE" sets the flag; anything else clears it.
            IDataElement data = connector.HostParameterSet.GetParameter(2147483659L) as IDataElement;

            if (data.Value.Equals("TRUE"))
            {
                EncoderConnected = true;
            }
            else
            {
                EncoderConnected = false;
            }
        }
    }
}
