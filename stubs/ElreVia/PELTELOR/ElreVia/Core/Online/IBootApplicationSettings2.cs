// Stand-in of the host (IDE core) type IBootApplicationSettings2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IBootApplicationSettings2 : IBootApplicationSettings
    {
        /// <summary>Whether the boot application is checked after it was created.</summary>
        bool VerifyBootApplicationAfterCreation { get; set; }
    }
}
