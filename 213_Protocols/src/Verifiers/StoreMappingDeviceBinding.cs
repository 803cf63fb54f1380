/*
 * Keeps a duplicate-free list of device binding types in the order they were first added.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Verifiers
{
    [TypeGuid("{f077856e-c868-46a6-8c12-14a267168e43}")]
    [SystemInterface("Protocols.Verifiers.IStoreMappingDeviceBinding")]
    public class StoreMappingDeviceBinding : IStoreMappingDeviceBinding
    {
        private readonly List<Type> _deviceBindingTypeList;

        public StoreMappingDeviceBinding()
        {
            _deviceBindingTypeList = new List<Type>();
        }

        public void Add(Type deviceBindingType)
        {
            // The check uses Type equality, so adding the same type twice keeps a single entry.
            if (!_deviceBindingTypeList.Contains(deviceBindingType))
            {
                _deviceBindingTypeList.Add(deviceBindingType);
            }
        }

        /// <summary>
        /// Yields lazily over the live list. Calling Add while a caller is still enumerating makes
        /// the List enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<Type> GetTypes()
        {
            foreach (var bindingType in _deviceBindingTypeList)
            {
                yield return bindingType;
            }
        }
    }
}
