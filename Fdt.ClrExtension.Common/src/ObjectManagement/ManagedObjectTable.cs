// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;
using System.Collections.Generic;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.ClrExtension.Common.Surrogate;

namespace Fdt.ClrExtension.Common.ObjectManagement
{
    /// <summary>
    /// The surrogate process's table of proxies kept alive for the remote side; emptied when disposed.
    /// </summary>
    internal class ManagedObjectTable : IManagedObjectTable, IDisposable
    {
        private readonly SurrogateManagerServiceHost _serviceHost;
        private readonly HashSet<object> _keptAlive = new HashSet<object>();
        private readonly object _keptAliveLock = new object();

        public ManagedObjectTable(SurrogateManagerServiceHost serviceHost)
        {
            _serviceHost = serviceHost;
        }

        public void KeepAlive(object proxy)
        {
            lock (_keptAliveLock)
            {
                _keptAlive.Add(proxy);
            }
        }

        public void AllowCollection(object proxy)
        {
            lock (_keptAliveLock)
            {
                _keptAlive.Remove(proxy);
            }
        }

        public void Dispose()
        {
            lock (_keptAliveLock)
            {
                _keptAlive.Clear();
            }
        }
    }
}
