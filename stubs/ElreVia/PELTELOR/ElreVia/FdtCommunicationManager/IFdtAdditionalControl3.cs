// Stand-in of the host (IDE core) type IFdtAdditionalControl3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>An additional control that is told about changes of the page's own values.</summary>
    public interface IFdtAdditionalControl3 : IFdtAdditionalControl2
    {
        void SetCustomParameter(CustomParameterType type, string stValue);
    }
}
