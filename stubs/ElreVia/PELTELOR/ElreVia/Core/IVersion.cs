// Stand-in of the host (IDE core) type IVersion: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>A version value (e.g. the project version); its text is its ToString.</summary>
    public interface IVersion
    {
        /// <summary>Takes the value of a version text such as "1.2.3.4".</summary>
        void FromString(string stVersion);

        /// <summary>The value as a .NET version.</summary>
        System.Version ToVersion();
    }
}
