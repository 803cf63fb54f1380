/*
 * Binds a ramp-type selection to one enumeration parameter of the axis connector, and exposes its
 * choices, its default and its current value. The constructor loads the parameter, reads the
 * items, and derives the default from those items, so both are fixed at construction.
 */
using System.Collections.ObjectModel;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model
{
   public class SMLMotionParameterConfig
    {
      public   EnumerationComponent<EnumerationClass> MotionParameterEnum;
        private EnumerationClass _enumerationDefault;

        public ObservableCollection<EnumerationClass> RampTypeItems { get; }
        public EnumerationClass EnumerationDefault => _enumerationDefault;

        public SMLMotionParameterConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier)
        {
            // Parameter 2147483654 of the axis connector. The identifier passed in may be null, as
            // it is when VelPosMotionParameterConfig calls this constructor.
            MotionParameterEnum = new EnumerationComponent<EnumerationClass>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, 2147483654L));

            MotionParameterEnum.LoadConfigData();
            RampTypeItems = MotionParameterEnum.GetEnumerationValues();
            _enumerationDefault = MotionParameterEnum.GetEnumerationDefault(RampTypeItems);
        }

        public int SelectRampTypeValue
        {
            set
            {
                // An unchanged value is not written back to the component.
                if (value.Equals(MotionParameterEnum.Value))
                {
                    return;
                }
                MotionParameterEnum.Value = value;
            }
            get
            {
                return MotionParameterEnum.Value;
            }
        }
    }
}
