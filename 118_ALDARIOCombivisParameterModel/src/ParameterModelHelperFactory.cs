/*
 * Builds IParameterModelHelper objects through the shared ComponentManager singleton, naming the
 * wanted component by a fixed GUID rather than a concrete type.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace ALDARIO.Combivis.ParameterModel
{

    public class ParameterModelHelperFactory
    {
        public static IParameterModelHelper CreateParameterModelHelper()
        {
            // Nothing is cached here; every call goes to the component manager.
            return ComponentManager.Singleton.CreateInstance<IParameterModelHelper>(ParameterModelHelperFactory.GUID_ParameterModelHelper);
        }

        private static readonly Guid GUID_ParameterModelHelper = new Guid("{D376D1D7-AE66-4075-9B65-8ED4A267C6CC}");
    }
}
