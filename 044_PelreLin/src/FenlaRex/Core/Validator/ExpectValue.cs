/*
 * Wraps a dictionary of expected values, together with a caller context. It pulls out a device
 * object GUID when the entry under DEVICE_OBJ_GUID can be used directly as a Guid. Otherwise
 * MatchDevObjGuid stays Guid.Empty, which includes the cases of a null dictionary, a missing key
 * and a null value.
 */
using PELTELOR.ElreVia.Core.Valuedata;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Interface.Validator;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class ExpectValue : IExpectValue
    {
        public ExpectValue(Dictionary<string, object> expectVal, object context)
        {
            _expectVal = expectVal;
            _dictValidationTarget = new Dictionary<string, IValidationTarget>();
            _context = context;
            _matchDeviceObjGuid = Guid.Empty;

            if (_expectVal != null)
            {
                object val;

                if (_expectVal.TryGetValue(ValidatorConstants.ExpectValueProp.DEVICE_OBJ_GUID, out val))
                {
                    // The Guid cast happens only after UseAsDirectly reports that the value fits.
                    // Any other value leaves the GUID empty instead of throwing.
                    if (val != null && val.UseAsDirectly<Guid>())
                    {
                        _matchDeviceObjGuid = (Guid)val;
                    }
                }
            }
        }

        /// <summary>
        /// This returns the dictionary given to the constructor, and null when null was passed.
        /// </summary>
        public Dictionary<string, object> ExpectKeyValue
        {
            get { return _expectVal; }
        }

        public Guid MatchDevObjGuid
        {
            get { return _matchDeviceObjGuid; }
        }

        private object _context;
        private Dictionary<string, IValidationTarget> _dictValidationTarget;
        private Dictionary<string, object> _expectVal;
        private Guid _matchDeviceObjGuid;

    }
}
