/*
 * Creates a fresh CoEOnlineService on each call, so every caller gets its own transfer state.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService
{
    [TypeGuid("DF6EC4C9-9B13-4EE9-9939-03C7B6987380")]
    public class CoEOnlineServiceFactory : ICoEOnlineServiceFactory
    {
        public ICoEOnlineService Create()
        {
            return new CoEOnlineService();
        }
    }
}
