// Stand-in of the host's application composer (an IDE core plug-in) type IToplevelInfo: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What makes a module instance a toplevel instance (the stand-in keeps the application it generates into).</summary>
    public interface IToplevelInfo
    {
        /// <summary>The task the instance names for the standard task (overriding its module's); empty when it names none.</summary>
        string GetTaskName(EStandardTask task);

        /// <summary>The name of the application the instance generates into; null when it has none.</summary>
        string HomeLocation { get; }
    }
}
