// Written for this build: the trace plug-in's access to the host (engine, DPI adapter).
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Trace
{
    internal static class APEnvironment
    {
        static readonly Guid GUID_DPIADAPTER = new Guid("{5B0D3E71-8C42-4A19-9F6E-2D7A1C4B8E93}");

        internal static IEngine Engine
        {
            get { return SystemInstances.Engine; }
        }

        internal static IDpiAdapter DpiAdapter
        {
            get { return (IDpiAdapter)ComponentManager.Singleton.CreateInstance(GUID_DPIADAPTER); }
        }
    }
}
