// Stand-in of the host (IDE core) type IApplicationObject4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ApplicationObject
{
    public interface IApplicationObject4 : IApplicationObject
    {
        /// <summary>The name of the application on the controller (its boot application).</summary>
        string ApplicationName { get; }
    }
}
