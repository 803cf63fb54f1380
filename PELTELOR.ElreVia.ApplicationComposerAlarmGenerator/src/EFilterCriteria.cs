// Written for this build: part of 001's own code that was not shipped (which alarm a banner shows).
namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>Which alarm an alarm banner shows.</summary>
    public enum EFilterCriteria
    {
        MostImportant = 0,
        Newest = 1,
        /// <summary>The same as <see cref="Newest"/>.</summary>
        Latest = Newest,
    }
}
