/*
 * Builds a DeviceAdapter that knows every binding type used for parameter updates, gathered from
 * all providers in AP.UpdateParameterAddressType.
 */
using CodeBase.DeviceBinding;
using System;
using System.Collections.Generic;

namespace Protocols.UpdateParameters
{
    internal static class DeviceAdapterFactory
    {
        public static DeviceAdapter CreateAdapter()
        {
            List<Type> typelist = new List<Type>();
            // Types keep provider order, and duplicates across providers are kept.
            foreach (IBindingTypeProvider provider in AP.UpdateParameterAddressType)
            {
                Type[] types = provider.GetBindingsForUpdate();
                typelist.AddRange(types);
            }
            return CreateAdapter(typelist?.ToArray());
        }

        /// <summary>
        /// The adapter is given exactly the collected array.
        /// </summary>
        private static DeviceAdapter CreateAdapter(Type[] types)
        {
            return new DeviceAdapter(types);
        }
    }
}
