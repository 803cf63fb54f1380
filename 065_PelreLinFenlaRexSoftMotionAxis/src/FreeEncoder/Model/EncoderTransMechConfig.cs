/*
 * Specialises the transmission-mechanism configuration for a free encoder by binding the gear and
 * turn components to the encoder's axis connector parameters. It also adds a mechanism-type
 * parameter held as an integer. `MechanismType` is an enum view of that integer. Setting it stores
 * the new number, then recalculates the ratio parameters from `ScalingIncs` and raises the change
 * event. `GearOutput2` and `MotorTurns1` fall back to 1 when their parameter is absent from the
 * connector.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using System;
using System.Globalization;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.Model
{
    public class EncoderTransMechConfig : TransMechConfig
    {
        /// <summary>
        /// This is the only backing store for the mechanism type; `SelectRampTypeValue` and
        /// `MechanismType` both read and write through it.
        /// </summary>
        EnumerationComponent<EnumerationClass> MechanismTypeEnum;
        public EncoderTransMechConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier = null) : base(devObjProvider, devObjIdentifier)
        {
            // These assignments replace the components built by the base constructor. The
            // providers for `MotorTurns1` and `GearOutput2` are kept in fields so the getters can
            // test whether their parameter exists.
            this._gearOutput1 = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_MOTOR_TURNS1));
            this._motorTurns1ConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_GEAR_OUTPUT1);
            this._motorTurns1 = new UInt32Component(_motorTurns1ConnParamProvider);

            this._gearOutput2ConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_GEAR_OUTPUT2);
            this._gearOutput2 = new UInt32Component(_gearOutput2ConnParamProvider);

            MechanismTypeEnum = new EnumerationComponent<EnumerationClass>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.ENCODER_TRANS_MECH_TYPE));

            // Registration happens after all components are created, so each name refers to this
            // class's component, not the base one.
            InitData();
        }

        private void InitData()
        {
            LoadProperty(_motorTurns1, "MotorTurns1");
            LoadProperty(_gearOutput1, "GearOutput1");
            LoadProperty(_gearOutput2, "GearOutput2");
            LoadProperty(MechanismTypeEnum, "MechanismTypeEnum");
        }
        public override MechanismType MechanismType
        {
            get
            {
                // `Enum.ToObject` accepts any integer, so a stored number with no matching
                // `MechanismType` member still comes back, cast to the enum.
                return (MechanismType)Enum.ToObject(typeof(MechanismType), SelectRampTypeValue);
            }
            set
            {
                // An unchanged value returns early, so no ratio update and no event happen.
                if (value.Equals((MechanismType)Enum.ToObject(typeof(MechanismType), SelectRampTypeValue)))
                    return;

                // The new type is stored before `UpdateRatioPara` and `TriggerEvent` run.
                this.SelectRampTypeValue = (int)value;
                // `ScalingIncs` is converted with the current culture before being handed to the
                // ratio update.
                this.UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture));
                TriggerEvent();
            }
        }
        public int SelectRampTypeValue
        {
            get
            {
                return this.MechanismTypeEnum.Value;
            }
            set
            {
                // Writing the same number is skipped, so the parameter is only assigned when the
                // value changes.
                if (value.Equals(this.MechanismTypeEnum.Value))
                    return;
                this.MechanismTypeEnum.Value = value;
            }
        }

        public override uint GearOutput2
        {
            get
            {
                // A connector without this parameter yields 1 instead of a read from the
                // component.
                if (!this._gearOutput2ConnParamProvider.ContainsParameter(Constants.SCALING_GEAR_OUTPUT2))
                    return 1;
                return this._gearOutput2.Value;
            }
        }

        public override uint MotorTurns1
        {
            get
            {
                if (!this._motorTurns1ConnParamProvider.ContainsParameter(Constants.SCALING_GEAR_OUTPUT1))
                    return 1;
                return this._motorTurns1.Value;
            }
        }
    }
}
