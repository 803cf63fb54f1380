// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;
using System.Threading;

namespace Fdt.ClrExtension.Common.Surrogate
{
    /// <summary>
    /// Posts work to the message loop of the thread that called Init (the GUI thread).
    /// </summary>
    internal class Win32SynchronizationContext : ISynchronizationContext
    {
        private SynchronizationContext _context;

        /// <summary>
        /// Takes the context of the calling thread; a thread without a message loop posts to the thread pool.
        /// </summary>
        public void Init()
        {
            _context = SynchronizationContext.Current ?? new SynchronizationContext();
        }

        public void Post(Action action)
        {
            _context.Post(state => action(), null);
        }
    }
}
