/*
 * Routes one GSD data set to either the safety path or the standard path of the converter. The
 * choice is made once at construction, from whether F-parameter info is present, and both checking
 * and XML creation follow it.
 */
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter;

namespace PELTELOR.ElreVia.Safety.GSDConverter
{
    [ConditionalActivateMessages("AP.Safety")]
    class GSDAdapter
    {
        private GSD2SDDConverter _converter;
        private IGSDData _gsdData;
        private bool _bSafety = false;

        internal GSDAdapter(GSD2SDDConverter converter, IGSDData gsdData)
        {
            ExceptionFactory.Assert(converter);
            // Null data is rejected as an argument error, as is data whose I/O channel info is not
            // an IIOChannelInfo2.
            if (gsdData == null || gsdData.GetIOChannnelInfo() as IIOChannelInfo2 == null)
            {
                throw converter.CreateArgEx("gsdData");
            }

            _converter = converter;
            _gsdData = gsdData;
            _bSafety = (gsdData.GetFParameterInfo() != null);
        }

        internal void CheckGSD()
        {
            // Safety data must pass the safety check; all other data goes through the standard
            // check.
            if (_bSafety)
            {
                _converter.CheckSafeGSD(_gsdData);
            }
            else
            {
                _converter.CheckGSD(_gsdData);
            }
        }
        

        internal byte[] CreateXmlData(string stNativeDesc, string stDeviceName, string stSDDFile)
        {
            byte[] buffer;
            if (_bSafety)
            {
                buffer = _converter.CreateSafeXmlData(stNativeDesc,stDeviceName,stSDDFile, _gsdData);
            }
            else
            {
                buffer = _converter.CreateXmlData(stNativeDesc, stDeviceName, stSDDFile, _gsdData);
            }
            return buffer;
        }
    }
}
