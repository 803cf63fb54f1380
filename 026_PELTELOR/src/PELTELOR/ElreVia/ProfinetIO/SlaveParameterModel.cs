/*
 * Exposes a slave's real-time communication settings (RT class, send clock, reduction ratio,
 * phase, watchdog/datahold factor, VLAN ID) as bindable properties backed by an
 * ICommunicationModel. Each setter passes the request to the model's Update method. If the model
 * accepts it, the setter copies the model's resulting values into the stored fields and rebuilds
 * the selection lists through UpdateViewValues. LoadData reads persisted parameters through
 * SlaveData with notifications suppressed, and SaveData writes them back. Until one of the Init
 * overloads or InitDefaults installs a configured model, a plain new CommunicationModel backs the
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO
{
    class SlaveParameterModel
        : SlaveModel
        , ISlaveParamters
    {
        #region ISlaveParamters
        //------------------------
        ushort _storedRTClass;
        /// <summary>
        /// Changing the RT class can change the send clock and datahold factor inside the model, so
        /// all three stored values are refreshed from the model after a successful update.
        /// </summary>
        public ushort RTClass
        {
            get { return _storedRTClass; }
            set
            {
                if (value != _storedRTClass)
                {
                    if (_comModel.UpdateRTClass((RT_Class)value))
                    {
                        // The value is read back from the model rather than taken from the
                        // argument, because the model decides what was actually applied.
                        _storedRTClass = (ushort)_comModel.RTClass;
                        _storedSendClock = _comModel.SendClock;
                        _storedWatchdogInterval = _comModel.DataholdFactor;

                        UpdateViewValues();
                    }

                    // Raised whether or not the model accepted the value, so a bound view re-reads
                    // the getter and falls back to the stored class on rejection.
                    NotifyPropertyChanged("RTClass");
                }
            }
        }

        //----------------------------
        public ushort VLANID
        {
            get
            {
                // Not cached: the getter and setter go straight to the model.
                return _comModel.VLANID;
            }
            set
            {
                _comModel.VLANID = value;
                NotifyPropertyChanged("VLANID");
            }
        }

        /// <summary>
        /// Stays true unless Init finds a device access point whose PNIO_Version starts with
        /// "V2.3".
        /// </summary>
        public bool IsVlanEnabled { get; private set; } = true;

        //----------------------------
        ushort _storedSendClock;
        public ushort SendClock
        {
            get { return _storedSendClock; }
            set
            {
                if (value != _storedSendClock)
                {
                    if (_comModel.UpdateSendClock(value))
                    {
                        _storedSendClock = _comModel.SendClock;
                        // A new send clock can change the datahold factor, so the stored watchdog
                        // value is refreshed too.
                        _storedWatchdogInterval = _comModel.DataholdFactor;
                        UpdateViewValues();
                    }

                    NotifyPropertyChanged("SendClock");
                }
            }
        }

        /// <summary>
        /// Rebuilt by UpdateViewValues; each key is the display text and each value is the raw send
        /// clock factor.
        /// </summary>
        List<KeyValuePair<string, uint>> sendClockValues = new List<KeyValuePair<string, uint>>();
        public List<KeyValuePair<string, uint>> SendClockValues
        {
            get { return sendClockValues; }
            private set { sendClockValues = value; }
        }

        //----------------------------
        ushort _storedReductionRatio;
        public ushort ReductionRatio
        {
            get { return _storedReductionRatio; }
            set
            {
                if (value != _storedReductionRatio)
                {
                    if (_comModel.UpdateReduction(value))
                    {
                        // Read back from the model, which may have adjusted the requested ratio.
                        _storedReductionRatio = _comModel.Reduction;
                        _storedWatchdogInterval = _comModel.DataholdFactor;
                        UpdateViewValues();
                    }

                    NotifyPropertyChanged("ReductionRatio");
                }
            }
        }
        /// <summary>
        /// Rebuilt by UpdateViewValues from the model's reduction values plus the current ratio if
        /// it is missing.
        /// </summary>
        List<KeyValuePair<string, uint>> reductionRatioValues = new List<KeyValuePair<string, uint>>();
        public List<KeyValuePair<string, uint>> ReductionRatioValues
        {
            get { return reductionRatioValues; }
            private set { reductionRatioValues = value; }
        }

        //----------------------------
        public ushort Phase
        {
            get
            {
                return _comModel.Phase;
            }
            set
            {
                // The result of UpdatePhase is not checked; the getter reads the model, so the
                // notification shows whatever phase the model holds.
                _comModel.UpdatePhase(value);
                NotifyPropertyChanged("Phase");
            }
        }
        List<KeyValuePair<string, uint>> phaseValues = new List<KeyValuePair<string, uint>>();
        public List<KeyValuePair<string, uint>> PhaseValues
        {
            get { return phaseValues; }
            // Unlike the other list setters, this one raises a change notification, because the
            // phase list changes whenever the reduction ratio does.
            private set { phaseValues = value; NotifyPropertyChanged("PhaseValues"); }
        }

        //----------------------------
        ushort _storedWatchdogInterval;
        /// <summary>
        /// Unlike the other setters, this one has no equality check and does not rebuild the view
        /// lists.
        /// </summary>
        public ushort WatchdogInterval
        {
            get { return _storedWatchdogInterval; }
            set
            {
                if (_comModel.UpdateDataholdFactor(value))
                {
                    _storedWatchdogInterval = _comModel.DataholdFactor;
                }

                NotifyPropertyChanged("WatchdogInterval");
            }
        }

        public ushort MaxDataholdFactor { get { return _comModel.MaxDataholdFactor; } }
        List<KeyValuePair<string, ushort>> _RTClassValues = new List<KeyValuePair<string, ushort>>();
        public List<KeyValuePair<string, ushort>> RTClassValues
        {
            get { return _RTClassValues; }
            set { _RTClassValues = value; }
        }
        #endregion ISlaveParamters


        public override bool CheckReload(
            object sender, ParameterChangedEventArgs e)
        {
            // A reload is requested only for changes to the module or slave parameter sets.
            long id = e.Parameter.Id;
            return id == Parameters.ModuleParameters.Id
                || id == Parameters.SlaveParameters.Id;
        }

        //----------------------------
        public bool IsBulkUpdate { get { return _comModel is CommunicationModelIntersection; } }

        //----------------------------
        public override void LoadData(IConnector con)
        {
            // Notifications are suppressed so that the VLANID assignment below does not fire
            // during loading; the previous setting is restored afterwards rather than forced on.
            bool events = this.EnableEvents;
            this.EnableEvents = false;

            base.LoadData(con);

            SlaveParamters pSettings = SlaveData.LoadSlaveParameters(con);
            // Only a concrete CommunicationModel receives the loaded values; for other model types
            // only the stored fields below are set.
            if (_comModel is CommunicationModel)
            {
                ((CommunicationModel)_comModel).UpdateData((RT_Class)pSettings.RTClass, pSettings.SendClock, pSettings.ReductionRatio, pSettings.Phase, pSettings.WatchdogInterval);
            }
            // Assigned through the property, so the value is written into the model.
            VLANID = pSettings.VLANID;
            _storedRTClass = pSettings.RTClass;
            _storedSendClock = pSettings.SendClock;
            _storedReductionRatio = pSettings.ReductionRatio;
            _storedWatchdogInterval = pSettings.WatchdogInterval;
            UpdateViewValues();
            UpdatePhaseValues();

            EnableEvents = events;

            NotifyPropertyChanged("XXX");
        }

        public override void SaveData(IConnector con)
        {
            base.SaveData(con);
            SlaveData.SaveSlaveParamters(con, this);
        }


        //----------------------------
        ICommunicationModel _comModel = new CommunicationModel();
        internal ICommunicationModel ComModel { get { return _comModel; } }

        //----------------------------
        internal void Init(DeviceAccessPointItemT dapItem, CommunicationModel controllerCom)
        {
            try
            {
                // The model is built and initialized in a local first and assigned only
                // afterwards, so an exception leaves the previous model in place.
                CommunicationModel model = new CommunicationModel();
                model.Init(dapItem, controllerCom);
                model.UpdateDefaults();
                _comModel = model;
                // Examples: PNIO_Version "V2.31" gives false, "V2.2" gives true, and a null item
                // or version gives true.
                IsVlanEnabled = dapItem == null
                    || dapItem.PNIO_Version == null // older gsd files does not have a pnio version
                    || string.IsNullOrEmpty(dapItem.PNIO_Version)
                    || !dapItem.PNIO_Version.StartsWith("V2.3");

                UpdateViewValues();
            }
            catch
            {
                // Debug.Fail only acts in debug builds; otherwise the exception is swallowed and
                // the earlier state is kept.
                Debug.Fail("Parameters init failed!");
            }
        }

        internal void Init(ICommunicationModel comModel)
        {
            try
            {
                _comModel = comModel;
                // Only the RT class and datahold factor are copied from the supplied model; the
                // stored send clock and reduction ratio keep their previous values.
                _storedRTClass = (ushort)_comModel.RTClass;
                _storedWatchdogInterval = _comModel.DataholdFactor;
                UpdateViewValues();
            }
            catch
            {
                Debug.Fail("Parameters init failed!");
            }
        }

        internal void InitDefaults(CommunicationModel comModel, ushort SendClock, ushort ReductionRatio)
        {
            _comModel = comModel;
            if (_comModel is CommunicationModel)
            {
                ((CommunicationModel)_comModel).UpdateData(RT_Class.RT_CLASS_1, SendClock, ReductionRatio, 0, 3);
            }
            _storedRTClass = (ushort)RT_Class.RT_CLASS_1;
            _storedSendClock = SendClock;
            _storedReductionRatio = ReductionRatio;
            _storedWatchdogInterval = 3;
            UpdateViewValues();
            UpdatePhaseValues();
        }

        //----------------------------
        void UpdateViewValues()
        {
            var sendClockValues = new List<KeyValuePair<string, uint>>();
            foreach (uint val in _comModel.SendClockValues)
            {
                // The factor is multiplied by 31.25 and divided by 1000, so 32 shows as "1" and 8
                // as "0.25". The text follows the current culture's number format.
                double timebase = (val * 31.25 / 1000.0);
                string timebaseStr = timebase.ToString();
                sendClockValues.Add(new KeyValuePair<string, uint>(timebaseStr, val));
            }
            SendClockValues = sendClockValues;
            // If the current send clock is not among the model's supported values, it is inserted
            // first so the selection can still display it.
            if (SendClockValues.FindIndex(s => s.Value == SendClock) < 0)
            {
                double timebase = (SendClock * 31.25 / 1000.0);
                string timebaseStr = timebase.ToString();
                SendClockValues.Insert(0, new KeyValuePair<string, uint>(timebaseStr, SendClock));
            }


            var reductionRatioValues = new List<KeyValuePair<string, uint>>();
            foreach (uint val in _comModel.ReductionValues)
            {
                reductionRatioValues.Add(new KeyValuePair<string, uint>(val.ToString(), val));
            }
            ReductionRatioValues = reductionRatioValues;
            // The same rule applies to the reduction ratio: an unsupported current value is kept
            // visible at the top of the list.
            if (ReductionRatioValues.FindIndex(rr => rr.Value == ReductionRatio) < 0)
            {
                ReductionRatioValues.Insert(0, new KeyValuePair<string, uint>(ReductionRatio.ToString(), (uint)ReductionRatio));
            }


            var valLst = new List<KeyValuePair<string, ushort>>();
            foreach (RT_Class classValue in _comModel.SupportedRTClasses)
            {
                valLst.Add(new KeyValuePair<string, ushort>(GetRTClassTxt(classValue), (ushort)classValue));
            }
            // The field is set directly, so no notification is raised for the rebuilt RT class
            // list.
            _RTClassValues = valLst;
            int index = RTClassValues.FindIndex(match => match.Value == RTClass);
            if (index < 0)
            {
                RTClassValues.Insert(0, new KeyValuePair<string, ushort>(GetRTClassTxt((RT_Class)RTClass), RTClass));
            }

            // The phase list depends on the reduction ratio, so it is rebuilt last, after the
            // ratio-related lists.
            UpdatePhaseValues();
        }


        //----------------------------
        static string[] rtClassTxt = {
              "RT Class 1 (Legacy)"
            , "RT Class 1"
            , "RT Class 2"
            , "RT Class 3"
            , "RT Class UDP" };

        //----------------------------
        internal void Validate(Guid slaveGuid, List<ValidationResult> validationResults)
        {
        }

        //----------------------------
        void UpdatePhaseValues()
        {
            // Entry 0 is shown as "-", followed by one entry per phase from 1 to ReductionRatio. A
            // ratio of 4 gives "-", 1, 2, 3, 4, and a ratio of 0 gives only "-".
            var valLst = new List<KeyValuePair<string, uint>>();
            valLst.Add(new KeyValuePair<string, uint>("-", 0));
            for (uint i = 1; i <= ReductionRatio; i++)
            {
                valLst.Add(new KeyValuePair<string, uint>($"{i}", i));
            }
            PhaseValues = valLst;
        }

        public static string GetRTClassTxt(RT_Class rtClass)
        {
            // The enum's numeric value indexes the text table: 2 gives "RT Class 2", while 5 or
            // more (or a negative value, which becomes large after the uint cast) gives an empty
            // string.
            return ((uint)rtClass) < rtClassTxt.Length ? rtClassTxt[(uint)rtClass] : String.Empty;
        }
    };

}
