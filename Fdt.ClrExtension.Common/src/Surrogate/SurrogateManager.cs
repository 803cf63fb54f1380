// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;
using System.Threading;
using Fdt.ClrExtension.Common.ObjectManagement;

namespace Fdt.ClrExtension.Common.Surrogate
{
    /// <summary>
    /// Holds the surrogate process's parts: the GUI thread, the service host and the table of managed objects.
    /// </summary>
    internal class SurrogateManager : IDisposable
    {
        public SurrogateManager(Thread mainGuiThread)
        {
            MainGuiThread = mainGuiThread;
        }

        public Thread MainGuiThread { get; private set; }

        public SurrogateManagerServiceHost ServiceHost { get; private set; }

        public ManagedObjectTable ManagedObjectTable { get; private set; }

        public void Setup(SurrogateManagerServiceHost serviceHost, ManagedObjectTable managedObjectTable)
        {
            ServiceHost = serviceHost;
            ManagedObjectTable = managedObjectTable;
        }

        public void Dispose()
        {
            ServiceHost = null;
            ManagedObjectTable = null;
        }
    }
}
