/*
 * Declares a lookup of unsupported objects, as string dictionaries, by a Type and Id pair, plus
 * the list of hidden sub-command names.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler
{
    public interface IHideSubCommandHandler
    {
        IList<IDictionary<string, string>> GetNotSupportObjects(int Type, string Id);
        IList<string> GetHideSubCommandList();
    }
}
