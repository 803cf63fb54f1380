/*
 * Exposes a settable progress sink that implementers report work through.
 */
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog
{
    public interface IProgressReporter
    {
        IProgress<Progress> Progress { get; set; }
    }
}
