// Stand-in of the host (IDE core) type ILoggerTextTranslator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Logging
{
    /// <summary>Translates the info text of a device log entry by its component and info id.</summary>
    public interface ILoggerTextTranslator
    {
        string GetTranslatedLoggerText(string stComponentName, uint nInfoId, string stInfo);
    }
}
