// Stand-in of the host (IDE core) type IDataLocationInformation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What the language model knows of a code location (the POU and position it belongs to).</summary>
    public interface IDataLocationInformation
    {
        /// <summary>The source position, or null.</summary>
        ISourcePosition SourcePosition { get; }

        string InstancePath { get; }
    }
}
