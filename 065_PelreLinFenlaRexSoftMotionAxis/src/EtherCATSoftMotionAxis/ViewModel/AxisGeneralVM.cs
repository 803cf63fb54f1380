/*
 * Builds the general settings editor for one axis and keeps its child view models in step with the
 * stored axis and transmission settings. The constructor loads the settings, creates one view
 * model per page area and subscribes to transmission changes, the gear ratio button and two
 * device-specific messages. When the motor type or linear encoder resolution changes, the
 * transmission scaling is reset or recalculated from the gear ratio numerator and denominator. A
 * gear ratio dialog writes its confirmed scaling back to the transmission settings. Dispose
 * removes every subscription made here so the instance stops reacting once the editor is closed.
 */
using GalaSoft.MvvmLight;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.Sdk.Common.Properties.Resources;
using PelreLin.FenlaRex.Sdk.Common.Utilities;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Model;
using PelreLin.FenlaRex.SoftMotionAxis.ViewModel;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using GalaSoft.MvvmLight.Messaging;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PELTELOR.ElreVia.Core.Views;
using ___FW_Comp___;
using PelreLin.FenlaRex.SoftMotionAxis;
using PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.FBDownload;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.ViewModel
{
    public class AxisGeneralVM : ViewModelBase, IDisposable
    {
        protected IAxisGeneralConfig _axisGeneralConfig;
        protected ITransMechConfig _transMechConfig;
        protected IDeviceObjectProvider _deviceObjProvider;
		private readonly IConnectorContext _connectorContext;
        /// <summary>
        /// Gear ratio settings whose unit numerator, denominator and maximum resolution feed every
        /// scaling calculation here; the same instance is handed to the gear ratio dialogs.
        /// </summary>
        private SMServoGearRatioConfig _servoGearRatioConfig;

        private readonly string REASON_VAR_NAME = "_reason";
        private readonly int REASON_VALUE = 2;

        /// <summary>
        /// Constructor
        /// </summary>
        public AxisGeneralVM(IConnectorContext connectorContext)
        {
            _connectorContext = connectorContext;
            IDeviceObject deviceObject = _connectorContext.GetDevice(false);
            _deviceObjProvider = new ConnectorEditorObjectProvider(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, connectorContext.GetConnectorEditorFrame());

            _axisGeneralConfig = new AxisGeneralSettingConfig(_deviceObjProvider);
            _transMechConfig = new TransMechConfig(_deviceObjProvider);
            _transMechConfig.LoadConfiguration();
            // Loaded right away because the motor type and encoder handlers read its values
            // without loading it themselves.
            _servoGearRatioConfig = new SMServoGearRatioConfig(_connectorContext, _deviceObjProvider);
            _servoGearRatioConfig.LoadConfiguration();
            // A config change only needs to reach this instance; Dispose detaches the same
            // handler.
            _transMechConfig.OnTransMechChanged += new TransMechChangedEventHandler(OnTransMechChanged);

            AxisTypeLimitsVM = new AxisTypeLimitsVM(_axisGeneralConfig, _transMechConfig);
			MotionParaVM = new MotionParaVM(_axisGeneralConfig);
            PositionLagVM = new PositionLagVM(_axisGeneralConfig);
			TransMechVM = new TransMechVM(_transMechConfig);
            TransMechVM.OnBtnServoGearRatioHandler += new OnButtonHandler(OnBtnServoGearRatioClick);
            // Owned by this instance, which disposes it in Dispose.
            OnlineMonitorVM = new OnlineMonitorVM(connectorContext.GetDevice(false));
            // The topic includes the device's object GUID, so only messages sent for this axis's
            // device reach these handlers.
            Messenger.Default.Register<SMMotorType>(this, Constants.MESSENGER_CONFIG_MODIFIED + deviceObject.MetaObject.ObjectGuid.ToString(), OnMotorTypeModified);
            Messenger.Default.Register<int>(this, Constants.MESSENGER_ENCODER_MPP_MODIFIED + deviceObject.MetaObject.ObjectGuid.ToString(), OnEncoderMPPModified);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="homingUnitIsUserUnit">Flag for specifying that Homing is using user units. If this value is true, method GetNominalTableMove will be invoked once the connector has been committed.</param>
        public AxisGeneralVM(IConnectorContext connectorContext, bool homingUnitIsUserUnit)
            : this(connectorContext)
        {
            if (homingUnitIsUserUnit)
            {
                // The handler comes off the view model being replaced so that one no longer
                // triggers the gear ratio dialog; removal with a new delegate works because
                // delegates to the same method on the same target compare equal.
                TransMechVM.OnBtnServoGearRatioHandler -= new OnButtonHandler(OnBtnServoGearRatioClick);
                TransMechVM = new TransMechHomingUserUnitVM(_transMechConfig);
                TransMechVM.OnBtnServoGearRatioHandler += new OnButtonHandler(OnBtnServoGearRatioClick);
            }
        }

        public AxisTypeLimitsVM AxisTypeLimitsVM { get; set; }
		public MotionParaVM MotionParaVM { get; set; }
        public PositionLagVM PositionLagVM { get; set; }
        public TransMechVM TransMechVM { get; set; }
        public OnlineMonitorVM OnlineMonitorVM { get; set; }

        internal virtual void Reload(object sender, ParameterChangedEventArgs e)
        {
            // With no primary project open there is nothing to load from, so the view models keep
            // their current state.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            // All configurations are reloaded before any view model reloads, because the view
            // models read from these objects.
            _axisGeneralConfig.LoadConfiguration();
            _transMechConfig.LoadConfiguration();
            _servoGearRatioConfig.LoadConfiguration();
            AxisTypeLimitsVM.Reload(_axisGeneralConfig, _transMechConfig);
            MotionParaVM.Reload(_axisGeneralConfig);
			PositionLagVM.Reload(_axisGeneralConfig);
            TransMechVM.Reload(_transMechConfig);
            // A linear motor allows only the LinearMotor mechanism, so the choice list is narrowed
            // after the reload.
            if (_transMechConfig.MotorType == SMMotorType.LinearMotor)
            {
                TransMechVM.MechanismTypeItems = new ObservableCollection<MechanismType>() { MechanismType.LinearMotor };
            }
        }
        private void OnMotorTypeModified(SMMotorType value)
        {
            // Changing the motor type resets the gear output, motor turns, scaling units and
            // distance unit to neutral values, so no ratio from the old motor type carries over.
            _transMechConfig.MotorType = value;
            TransMechVM.GearOutput1 = 1;
            TransMechVM.MotorTurns2 = 1;
            TransMechVM.ScalingUnits = "1";
            TransMechVM.SelectedMovementDistanceUnit = MovementDistanceUnit.Pulses;
            // For a linear motor the increments come from the linear encoder resolution and
            // movement unit. Otherwise they come from the maximum resolution. In both cases the
            // servo gear ratio is applied. If a calculation fails, ScalingIncs keeps its previous
            // value.
            if (_transMechConfig.MotorType == SMMotorType.LinearMotor)
            {
                TransMechVM.MechanismTypeItems = new ObservableCollection<MechanismType>() { MechanismType.LinearMotor };
                if (ControlLib.Utility.Utility.TryCalculatePulsePerUnit(_transMechConfig.LinearEncoderMPP, _transMechConfig.LinearMovementUnit, _servoGearRatioConfig.UnitDenominatorValue, _servoGearRatioConfig.UnitNumeratorValue, out ulong pulsePerUnit))
                {
                    TransMechVM.ScalingIncs = pulsePerUnit.ToString();
                }
            }
            else
            {
                TransMechVM.MechanismTypeItems = new ObservableCollection<MechanismType>() { MechanismType.NoMechanism, MechanismType.Rotary, MechanismType.Linear };
                if (ControlLib.Utility.Utility.TryCalculatePulsesRotation(_servoGearRatioConfig.MaxResolution, _servoGearRatioConfig.UnitDenominatorValue, _servoGearRatioConfig.UnitNumeratorValue, out ulong pulseRotation))
                {
                    TransMechVM.ScalingIncs = pulseRotation.ToString();
                }
            }
            // Selects the first allowed mechanism: LinearMotor for a linear motor, NoMechanism for
            // any other motor type.
            TransMechVM.SelectedMechanismType = TransMechVM.MechanismTypeItems.First();
        }
        private void OnEncoderMPPModified(int value)
        {
            // The new encoder value is stored only when the increments can be calculated from it,
            // so the displayed increments and the stored resolution change together or not at all.
            if (ControlLib.Utility.Utility.TryCalculatePulsePerUnit(value, _transMechConfig.LinearMovementUnit, _servoGearRatioConfig.UnitDenominatorValue, _servoGearRatioConfig.UnitNumeratorValue, out ulong pulsePerUnit))
            {
                TransMechVM.ScalingIncs = pulsePerUnit.ToString();
                _transMechConfig.LinearEncoderMPP = value;
            }
        }

        public void OnTransMechChanged(object sender, EventArgs e)
        {
            // Assigning each limit to itself runs its setter again with the current value, so any
            // logic in those setters is applied again after the transmission changes.
            AxisTypeLimitsVM.Negative = AxisTypeLimitsVM.Negative;
            AxisTypeLimitsVM.Positive = AxisTypeLimitsVM.Positive;
            AxisTypeLimitsVM.ModuloValue = AxisTypeLimitsVM.ModuloValue;
            // Only a movement unit change alters the pulses per unit, so the increments are
            // recalculated only for that event.
            if (e is MovementUnitChangedEventArgs)
            {
                ControlLib.Utility.Utility.TryCalculatePulsePerUnit(_transMechConfig.LinearEncoderMPP, _transMechConfig.LinearMovementUnit, _servoGearRatioConfig.UnitDenominatorValue, _servoGearRatioConfig.UnitNumeratorValue, out ulong pulsePerUnit);
                TransMechVM.ScalingIncs = pulsePerUnit.ToString();
            }
        }

        private void OnBtnServoGearRatioClick(object sender, EventArgs e)
        {
            // A missing gear ratio config is created and loaded here, so the dialog always has one
            // to edit.
            if (_servoGearRatioConfig == null)
            {
                _servoGearRatioConfig = new SMServoGearRatioConfig(_connectorContext, _deviceObjProvider);
                _servoGearRatioConfig.LoadConfiguration();
            }

            ModalWpfWindow window;
            // The dialog depends on the currently selected mechanism: the linear motor dialog for
            // LinearMotor, the servo gear ratio dialog for everything else.
            if (TransMechVM.SelectedMechanismType == MechanismType.LinearMotor)
            {
                window = new LinearMotorGearRatioWindow();
                window.DataContext = new LinearMotorGearRatioVM(window, _servoGearRatioConfig, TransMechVM);
            }
            else
            {
                window = new ServoGearRatioWindow();
                window.DataContext = new ServoGearRatioVM(window, _servoGearRatioConfig, TransMechVM);
            }

            // The dialog is owned by the connector editor's control when a frame exists, or by the
            // main frame otherwise, so it stays on top of that window.
            new WindowInteropHelper(window).Owner = _connectorContext != null && _connectorContext.GetConnectorEditorFrame() != null ? _connectorContext.GetConnectorEditorFrame().Control.Handle : SystemInstances.FrameForm.Handle;
            // Only a true dialog result writes the new increments back.
            if ((bool)window.ShowDialog())
            {
                // The invariant culture keeps the stored text independent of the user's decimal
                // separator.
                _transMechConfig.ScalingIncs = (window.DataContext as BasicGearRatioVM).ScalingIncsValue.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Returns true if page Mapping should be enabled.
		/// </summary>
		public bool EnableMappingPage
		{
			get
			{
				// Reads the flag from the connector's host parameters.
				var param = _connectorContext.GetConnector(false).HostParameterSet.GetParameter(Constants.ENABLE_MAPPING_PAGE_ID);
				// by fail-safe, it means that the connector doesn't support Mapping
				if (param == null)
					return false;
				// bool.Parse accepts only "true" or "false", ignoring case and surrounding
				// whitespace, and throws FormatException on any other text.
				return bool.Parse(param.Value);
			}
        }

		void OnCommandExecutionComplete(object sender, EventArgs e)
		{
			string axisVarName = _axisGeneralConfig.GetAxisVarName();

			int reason = 0, result = 0;
			(var funcPouPath, var _, var funcName) = ServodriveEditorConstants.GetAxisConfigFuncParameters(axisVarName);
			var funcPou = ServodriveEditorUtils.GetFunctionPou(_deviceObjProvider.ProjectHandle, funcPouPath, funcName);
			ServoAxisUtilities.LoadThreeValuesFromProperties(funcPou, axisVarName, ref reason, ref result);

			_deviceObjProvider.SetDeviceVarValue(axisVarName + "." + REASON_VAR_NAME, REASON_VALUE.ToString());

			reason = (int)(~((REASON_VALUE << 24) & 0xff000000) & reason);
			ServoAxisUtilities.SavePropertiesFromThreeValues(funcPou, axisVarName, reason, result);
		}  

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_disposed) return;
            if (disposing)
            {
                // Unregistering by recipient and action removes the subscriptions made in the
                // constructor, whatever their topic.
                Messenger.Default.Unregister<SMMotorType>(this, OnMotorTypeModified);
                Messenger.Default.Unregister<int>(this, OnEncoderMPPModified);
                _transMechConfig.OnTransMechChanged -= new TransMechChangedEventHandler(OnTransMechChanged);
                // Detached from the current TransMechVM, which is the one holding the handler,
                // including when the homing constructor replaced it.
                TransMechVM.OnBtnServoGearRatioHandler -= new OnButtonHandler(OnBtnServoGearRatioClick);
                _axisGeneralConfig = null;
                _transMechConfig = null;
                
                AxisTypeLimitsVM = null;
                MotionParaVM = null;
                PositionLagVM = null;
                TransMechVM = null;
                // OnlineMonitorVM is the only child view model that is disposed; the others are
                // just released.
                OnlineMonitorVM?.Dispose();
                OnlineMonitorVM = null;
            }
            _disposed = true;
        }

        private bool _disposed;
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done the cleanup, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
