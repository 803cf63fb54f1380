/*
 * Keeps the device binding types whose listen ports ProjectConstraintsVerifier checks. Add ignores
 * types already present, and GetTypes returns them in insertion order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace Protocols
{
    [TypeGuid("{a0d9b735-4d1b-47b5-825d-0724fcad3e25}")]
    [SystemInterface("Protocols.IStoreListenDeviceBinding")]
    public class StoreListenDeviceBinding : IStoreListenDeviceBinding
    {
        private List<Type> _deviceBindingTypeList;

        public StoreListenDeviceBinding()
        {
            _deviceBindingTypeList = new List<Type>();
        }

        public void Add(Type deviceBindingType)
        {
            // Contains is a linear search, so each type appears at most once.
            if (!_deviceBindingTypeList.Contains(deviceBindingType))
            {
                _deviceBindingTypeList.Add(deviceBindingType);
            }
        }

        public IEnumerable<Type> GetTypes()
        {
            // The iterator reads the live list lazily, so calling Add while a caller is still
            // enumerating makes the list enumerator throw InvalidOperationException.
            foreach (Type deviceBindingType in _deviceBindingTypeList)
                yield return deviceBindingType;
        }
    }
}
