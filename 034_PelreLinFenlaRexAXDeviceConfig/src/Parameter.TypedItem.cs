/*
 * Parameter variant whose custom item is deserialized from the parameter set's JSON into the
 * concrete type T on first read and cached after that.
 */
using PELTELOR.ElreVia.Core.Reflection;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using Newtonsoft.Json;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class Parameter<T> : Parameter where T:ICustomizedItem
    {
        private ICustomizedItem _customizedItem;
        public Parameter(IConfigParamSet paramSet, IConfigOperation op, DeviceAssociation deviceAss) :base(paramSet,op,deviceAss)
        {
        }
        public override ICustomizedItem CustomizedItem
        {
            get
            {
                if(_customizedItem == null)
                {
                    // A null result is not cached, so every read attempts deserialization again.
                    _customizedItem = JsonConvert.DeserializeObject<T>(ConfigParamSet.GetValue(PARAM_CUSTOM_ITEM));
                }
                return _customizedItem;
            }
        }
    }
}
