/*
 * Models a pulse-output axis function that exposes general, transmission-mechanism and homing
 * settings through IPoAxisConfig. Each settings object is built from the same identifier and
 * config, and is registered in _subComponents under the name of the property that returns it.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using ControlLib.Model;

    public class PulseOutputAxis : DeviceBasedLogicalFunction, IPoAxisConfig
    {
        #region Fields
        private readonly AxisGeneralSettingConfig _generalSettingConfig;
        private readonly HomingSettingConfig _homingSettingConfig;
        private readonly TransMechConfig _transMechConfig;
        #endregion

        #region IPoAxisConfig 成员

        public IPoAxisGeneralConfig PoAxisGeneralConfig
        {
            get { return _generalSettingConfig; }
        }

        public Model.IHomingSettingConfig HomingSettingConfig
        {
            get { return _homingSettingConfig; }
        }

        public ITransMechConfig TransMechEX
        {
            get { return _transMechConfig; }
        }
        #endregion

        #region Constructor
        public PulseOutputAxis(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            // The three settings objects are created and registered once here, and the properties
            // return these same instances.
            _generalSettingConfig = new AxisGeneralSettingConfig(hsioCfg, functionIdentifier);
            _subComponents.Add("PoAxisGeneralConfig", _generalSettingConfig);
            _transMechConfig = new TransMechConfig(hsioCfg, functionIdentifier);
            _subComponents.Add("TransMechEX", _transMechConfig);
            _homingSettingConfig = new HomingSettingConfig(hsioCfg, functionIdentifier);
            _subComponents.Add("HomingSettingConfig", _homingSettingConfig);
        }
        #endregion
    }
}
