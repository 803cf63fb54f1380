/*
 * Binds a transmission-mechanism configuration to a WPF view. Each bindable property mirrors a
 * member of ITransMechBasicConfig and writes user edits back to it. The Initialized flag gates
 * those write-backs, so InitValue can copy values from the config into the properties without
 * echoing them back. Changing the units, gear output, motor turns or mechanism reassigns
 * ScalingIncs to its current text, which checks it again against the config and writes it again if
 * it passes. Each PropertyValidate method returns an empty string for a valid entry, or else a
 * resource message.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using PelreLin.FenlaRex.ControlLib.Model;
using System;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    public class TransMechBasicVM : ValidatableObservableObject
    {
        /// <summary>
        /// This is the write-back gate. It is false while InitValue copies from the config and true
        /// otherwise, and setters push a value to TransMechBasic only while it is true. It starts
        /// false, so nothing is written before the constructor's InitValue.
        /// </summary>
        protected bool Initialized;
        protected ObservableCollection<MechanismType> _mechanismTypeItems;
        public ITransMechBasicConfig TransMechBasic { get; private set; }
        protected MechanismType _selectedMechanismType;
        protected MovementDistanceUnit _selectedMovementDistanceUnit;
        private bool _isOnline;

        public TransMechBasicVM(ITransMechBasicConfig transMechBasic)
        {
            TransMechBasic = transMechBasic;
            // Only these three mechanisms are offered, although InitValue still selects whatever
            // MechanismType the config holds.
            MechanismTypeItems = new ObservableCollection<MechanismType> { MechanismType.BallScrew, MechanismType.RoundTable, MechanismType.BeltPulley };
            InitValue();
            Initialized = true;
        }//constructor(ITransMechBasicConfig transMechBasic)

        /// <summary>
        /// load transmission mechanism configuration to the UI
        /// </summary>
        public virtual void Reload(ITransMechBasicConfig transMechBasic)
        {
            // Swaps the config this view model edits and reloads every field from it. Writes to
            // the new config begin only after InitValue finishes.
            TransMechBasic = transMechBasic;
            InitValue();
        }//void Reload()

        /// <summary>
        /// initial transmission mechanism configuration to the UI
        /// </summary>
        private void InitValue()
        {
            // Cleared first so that each setter below only updates the view model, rather than
            // writing the same value straight back to the config.
            Initialized = false;
            IsScalingIncsReadOnly = TransMechBasic.IsScalingIncsReadOnly;
            ScalingIncs = TransMechBasic.ScalingIncs;
            // Loads the integer ScalingUnits as text. TransMechVM later replaces it with
            // FloatingScalingUnits, which can hold a fraction.
            ScalingUnits = TransMechBasic.ScalingUnits.ToString();
            SelectedMechanismType = TransMechBasic.MechanismType;
            GearOutput1 = TransMechBasic.GearOutput1;
            MotorTurns2 = TransMechBasic.MotorTurns2;
            SelectedMovementDistanceUnit = TransMechBasic.LinearMovementUnit;
            Initialized = true;
        }//void InitValue()

        /// <summary>
        /// Stays true until InitValue copies the config's flag.
        /// </summary>
        protected bool _isScalingIncsReadOnly = true;
        public bool IsScalingIncsReadOnly
        {
            get
            {
                return _isScalingIncsReadOnly;
            }
            set
            {
                Set(ref _isScalingIncsReadOnly, value);
            }
        }

        /// <summary>
        /// Holds the text as typed, even when it is invalid, so validation can report on it. Only
        /// valid text reaches the config.
        /// </summary>
        protected string _scalingIncs = "1";
        public virtual string ScalingIncs
        {
            get
            {
                return _scalingIncs;
            }
            set
            {
                Set(ref _scalingIncs, value);
                string info;
                // Written to the config only once Initialized is set and IsValidScalingIncs
                // accepts the text. For example, "0" or "abc" stays in the view model only.
                if (this.Initialized && (true == IsValidScalingIncs(value, out info)))
                    TransMechBasic.ScalingIncs = value;
                // Raised every time, so that reassigning the same text from the other setters
                // still notifies bindings.
                RaisePropertyChanged("ScalingIncs");
            }
        }

        /// <summary>
        /// Returns the message from IsValidScalingIncs; an empty string means the text is valid.
        /// </summary>
        [PropertyValidate("ScalingIncs")]
        public string ValidateScalingIncs(string newValue)
        {
            string info = string.Empty;
            IsValidScalingIncs(newValue, out info);
            return info;
        }

        public string ScalingIncsTooltip
        {
            get
            {
                return GetScalingIncsTooltip();
            }
            // The assigned value is ignored. Assigning anything only tells bindings to read the
            // tooltip again through GetScalingIncsTooltip.
            set
            {
                RaisePropertyChanged("ScalingIncsTooltip");
            }
        }//string ScalingIncsTooltip

        public string ScalingIncsValidRange
        {
            get
            {
                return GetScalingIncsValidRange();
            }
            // The assigned value is ignored. Assigning anything only makes bindings read
            // GetScalingIncsValidRange again.
            set
            {
                RaisePropertyChanged("ScalingIncsValidRange");
            }
        }//string ScalingIncsValidRange

        protected string _scalingUnits = "1";
        public virtual string ScalingUnits
        {
            get
            {
                return _scalingUnits;
            }
            set
            {
                Set(ref _scalingUnits, value);
                double outValue;
                // Parses with the current culture and acts only when the result differs from the
                // config's FloatingScalingUnits. For example, "2.5" against a stored 1.0 writes
                // 2.5 (when Initialized) and checks the incs again, while "1" against 1.0 does
                // nothing more. Empty or unparsable text is left for ValidateScalingUnits to
                // report.
                if ((!string.IsNullOrEmpty(value)) && 
                    double.TryParse(value, out outValue) &&
                    (!outValue.Equals(TransMechBasic.FloatingScalingUnits)))
                {
                    if (Initialized)
                        TransMechBasic.FloatingScalingUnits = outValue;
                    // Runs the ScalingIncs setter again with its current text, so the incs are
                    // checked against the updated config.
                    ScalingIncs = _scalingIncs;
                }
            }
        }//string ScalingUnits

        /// <summary>
        /// Checks in order for an empty value, then text that is not a double (the message is
        /// formatted with double.MinValue and double.MaxValue), then a value that is not above
        /// zero. For example, "0" and "-3" both give the positive-value message.
        /// </summary>
        [PropertyValidate("ScalingUnits")]
        public string ValidateScalingUnits(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double outValue;
            if (!double.TryParse(newValue, out outValue))
            {
                return string.Format(Resources.DOUBLE_POSITIVE_VALUE_SCOPE, double.MinValue, double.MaxValue);
            }

            if (outValue <= 0)
            {
                return Resources.ERROR_MSG_VALUE_POSITIVE;
            }

            return string.Empty;
        }

        public string ScalingUnitsTooltip
        {
            get
            {
                return TransMechBasic.ScalingUnitsTooltip;
            }
        }

        /// <summary>
        /// Nullable so that an emptied input can be held; a null value never reaches the config.
        /// </summary>
        protected Nullable<int> _gearOutput1 = 1;
        public virtual Nullable<int> GearOutput1
        {
            get
            {
                return _gearOutput1;
            }
            set
            {
                Set(ref _gearOutput1, value);                
                if (this.Initialized && (null != value))
                    TransMechBasic.GearOutput1 = value.Value;
                // Checks the incs again even when the value was null and nothing was written.
                ScalingIncs = _scalingIncs;
            }
        }//int GearOutput1

        /// <summary>
        /// null gives the empty-value message, zero or a negative number gives the positive-value
        /// message, and any other value gives an empty string.
        /// </summary>
        [PropertyValidate("GearOutput1")]
        public string ValidateGearOutput1(Nullable<int> newValue)
        {
            if (!newValue.HasValue)
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            string info = string.Empty;

            if (newValue<= 0)
            {
                info = Resources.ERROR_MSG_VALUE_POSITIVE;
            }

            return info;
        }

        public string ScalingGearOutput1Tooltip
        {
            get
            {
                return TransMechBasic.GearOutput1Tooltip;
            }
        }

        protected Nullable<int> _motorTurns2 = 1;
        public virtual Nullable<int> MotorTurns2
        {
            get
            {
                return _motorTurns2;
            }
            set
            {
                Set(ref _motorTurns2, value);
                // Same gate as GearOutput1: the value is written only after initialization and
                // only when it is not null.
                if (this.Initialized && null != value )
                    TransMechBasic.MotorTurns2 = value.Value;
                ScalingIncs = _scalingIncs;
            }
        }//int MotorTurns2

        /// <summary>
        /// Applies the same rules as ValidateGearOutput1.
        /// </summary>
        [PropertyValidate("MotorTurns2")]
        public string ValidateMotorTurns2(Nullable<int> newValue)
        {
            if (!newValue.HasValue)
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            string info = string.Empty;
            if (newValue <= 0)
            {
                info = Resources.ERROR_MSG_VALUE_POSITIVE;
            }

            return info;
        }

        public string ScalingMotorTurns2Tooltip
        {
            get
            {
                return TransMechBasic.MotorTurns2Tooltip;
            }
        }

        public ObservableCollection<MechanismType> MechanismTypeItems
        {
            get
            {
                return _mechanismTypeItems;
            }
            set
            {
                Set(ref _mechanismTypeItems, value);
                RaisePropertyChanged("MechanismTypeItems");
            }
        }//ObservableCollection MechanismTypeItems

        public MechanismType SelectedMechanismType
        {
            get
            {
                return _selectedMechanismType;
            }
            set
            {
                Set(ref _selectedMechanismType, value);
                if (this.Initialized)
                    TransMechBasic.MechanismType = value;
                // Applies the shown units text again. If it no longer matches the config's
                // FloatingScalingUnits, it is written back and the incs are checked again;
                // otherwise nothing more happens.
                ScalingUnits = _scalingUnits;
            }
        }

        public MovementDistanceUnit SelectedMovementDistanceUnit
        {
            get
            {
                return _selectedMovementDistanceUnit;
            }
            set
            {
                Set(ref _selectedMovementDistanceUnit, value);
                // Goes to the config's LinearMovementUnit; nothing here rescales the existing
                // values.
                if (this.Initialized)
                    TransMechBasic.LinearMovementUnit = value;
            }
        }


        private RelayCommand _OnBtnServoGearRatioClickCommand;
        public RelayCommand OnBtnServoGearRatioClickCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return _OnBtnServoGearRatioClickCommand
                    ?? (_OnBtnServoGearRatioClickCommand
                    = new RelayCommand(OnBtnServoGearRatioClick, false));
            }
        }

        public event OnButtonHandler OnBtnServoGearRatioHandler;
        /// <summary>
        /// Raises OnBtnServoGearRatioHandler with null EventArgs, so handlers must not read e. It
        /// does nothing when there are no subscribers.
        /// </summary>
        private void OnBtnServoGearRatioClick()
        {
            if (null != OnBtnServoGearRatioHandler)
            {
                OnBtnServoGearRatioHandler(this, null);
            }
        }

        /// <summary>
        /// Only stored and notified; nothing else in this class reads it.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                Set(ref _isOnline, value);
            }
        }

        #region Protected
        /// <summary>
        /// Check ScalingIncs is Valid
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        protected virtual bool IsValidScalingIncs(string newValue, out string info)
        {
            // The first failing rule sets the message. Empty text gives the empty-value message,
            // and text that is not an Int32 (for example "1.5" or "3000000000") gives the
            // ratio-scope message. Zero or a negative number gives the positive-value message.
            // Otherwise TransMechBasic.IsValid decides. The method returns true only when no
            // message was set.
            info = string.Empty;
            if (string.IsNullOrEmpty(newValue))
            {
                info = Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            else
            {
                int outValue;
                if (!Int32.TryParse(newValue, out outValue))
                    info = Resources.ERROR_MSG_AXIS_WRONG_RATIO_SCOPE;
                else if (outValue <= 0)
                    info = Resources.ERROR_MSG_VALUE_POSITIVE;
                else if (!TransMechBasic.IsValid(outValue))
                    info = Resources.ERROR_MSG_AXIS_WRONG_RATIO_SCOPE;
            }

            return string.IsNullOrEmpty(info);
        } //bool IsValidScalingIncs()



        /// <summary>
        /// Get ScalingIncs Tooltip Message
        /// </summary>
        /// <returns></returns>
        protected virtual string GetScalingIncsTooltip()
        {
            return TransMechBasic.ScalingIncsTooltip;
        }//string GetScalingIncsTooltip()

        /// <summary>
        /// Get ScalingIncs Valid Range Message
        /// </summary>
        /// <returns></returns>
        protected virtual string GetScalingIncsValidRange()
        {
            // The fixed DINT scope message, unless a subclass overrides this method.
            return Resources.DINT_VALUE_SCOPE;
        }
        #endregion //Protected

    }//class TransMechBasicVM
}//namespace PelreLin.FenlaRex.ControlLib.ViewModel
