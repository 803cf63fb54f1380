/*
 * Extends the basic transmission view model with direction inversion and an axis name, both read
 * through TransMech, which is the same config cast to ITransMechConfig. Reload first runs the base
 * reload and then this class's InitValue. That InitValue replaces the units text with
 * FloatingScalingUnits and loads the reverse type and axis name with write-back suspended.
 * SelectReverseType maps ON and OFF to the config's InvertDirection flag. The constructor does not
 * call this InitValue, so these two fields keep their defaults until Reload runs.
 */
using PelreLin.FenlaRex.ControlLib.Model;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    public class TransMechVM : TransMechBasicVM
    {
        public ITransMechConfig TransMech
        {
            get
            {
                // Null when TransMechBasic does not implement ITransMechConfig, so Reload must be
                // given an ITransMechConfig.
                return TransMechBasic as ITransMechConfig;
            }
        }

        protected ReverseType _selectReverseType;
        public TransMechVM(ITransMechConfig transMech)
            : base(transMech)
        {
            Initialized = true;
        }

        public override void Reload(ITransMechBasicConfig transMech)
        {
            base.Reload(transMech);
            InitValue();
        }


        private void InitValue()
        {
            Initialized = false;
            // Shows the fractional units, for example 2.5, where the base loaded the integer
            // ScalingUnits. With Initialized false, nothing is written back.
            ScalingUnits = TransMechBasic.FloatingScalingUnits.ToString();
            SelectReverseType = TransMech.InvertDirection ? ReverseType.ON : ReverseType.OFF;
            AxisName = TransMech.AxisName;
            Initialized = true;
        }

        public ReverseType SelectReverseType
        {
            get
            {
                return _selectReverseType;
            }
            set
            {
                // An unchanged value returns at once, with no notification and no write.
                if (value.Equals(_selectReverseType))
                {
                    return;
                }
                Set(ref _selectReverseType, value);
                if (Initialized)
                    TransMech.InvertDirection = value == ReverseType.ON;
            }
        }

        protected string _axisName;
        public string AxisName
        {
            get
            {
                return _axisName;
            }
            set
            {
                // Notifies on every assignment, even of the same name, and never writes the name
                // back to the config.
                _axisName = value;
                RaisePropertyChanged("AxisName");
            }
        }

    }
}
