/*
 * Maps a meta object stub to a numeric command group.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.Services
{
    public interface IEtcCommandGroupSelector
    {
        long GetCommandGroup(IMetaObjectStub mos);
    }
}
