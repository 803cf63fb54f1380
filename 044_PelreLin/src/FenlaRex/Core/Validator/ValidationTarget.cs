/*
 * Gives read-only, typed access to one validation target stored as a string-keyed dictionary. Each
 * property looks its key up when read and falls back to a default when the key is missing:
 * default(ValidateCriteria), null for the identification and the object type, and -1 for the
 * priority. A target with no usable object type counts as a device target.
 */
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.Core.Interface.Validator;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Validator
{
    internal class ValidationTarget : IValidationTarget
    {
        public ValidationTarget(Dictionary<string, object> validationTarget, object context)
        {
            _dictVal = validationTarget;
            _context = context;
        }


        public bool IsDeviceTarget
        {
            get
            {
                // A missing OBJECT_TYPE entry makes ObjectType null, and so does a value that is
                // not a Type. Either case makes this true.
                return ObjectType == null;
            }
        }

        public ValidateCriteria Criteria
        {
            get
            {
                if (!_dictVal.TryGetValue(ValidatorConstants.ValidateTargetProp.CRITERIA, out var val))
                {
                    return default(ValidateCriteria);
                }

                // Unlike the other properties, the stored value is unboxed directly, with no type
                // test first.
                return (ValidateCriteria)val;
            }
        }

        public IDeviceIdentification DevIdentification
        {
            get
            {
                if (!_dictVal.TryGetValue(ValidatorConstants.ValidateTargetProp.DEVICE_IDENTIFICATION, out var val))
                {
                    return null;
                }

                // A value that does not implement IDeviceIdentification gives null, the same as a
                // missing key.
                IDeviceIdentification devIdent = val as IDeviceIdentification;
                return devIdent;
            }
        }

        public Type ObjectType
        {
            get
            {
                if (!_dictVal.TryGetValue(ValidatorConstants.ValidateTargetProp.OBJECT_TYPE, out var val))
                {
                    return null;
                }

                Type ot = val as Type;
                return ot;
            }
        }

        public int Priority
        {
            get
            {
                if (!_dictVal.TryGetValue(ValidatorConstants.ValidateTargetProp.PRIORITY, out var val))
                {
                    return -1;
                }

                // Only a boxed int is accepted. For example, a long 5 or a string "5" both give
                // -1.
                if (val is int)
                {
                    return (int)val;
                }

                return -1;
            }
        }

        private Dictionary<string, object> _dictVal;
        private object _context;
    }
}
