// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
using System;

namespace Fdt.Frame.Storage
{
    /// <summary>
    /// Raised by a dataset when a transaction on it has started.
    /// </summary>
    public delegate void TransactionStartedEventHandler(object sender, EventArgs e);
}
