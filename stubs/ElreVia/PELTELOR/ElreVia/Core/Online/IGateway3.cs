// Stand-in of the host (IDE core) type IGateway3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Newer face of a gateway (no members of its own are used yet).</summary>
    public interface IGateway3 : IGateway
    {
        /// <summary>Ends a resolve (address scan) still running on the gateway, the timeout adjusted for the use case.</summary>
        void FinishResolveOperation(uint uiTimeout, GwClient.AdjustTimeoutUseCase useCase);
    }
}
