// Written for this build: 005's own contract, the visualization of a trend recording (its Visu section) (not shipped), with the members its code calls.
namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>The visualization of a trend recording: a copy of the template, embedded at the placeholder of the target's page.</summary>
    public interface ITrendRecordingVisu
    {
        /// <summary>The name of the placeholder element it replaces in the target's visualization.</summary>
        string VisuPlaceholder { get; }

        /// <summary>The template visualization (with an element Trend_Placeholder).</summary>
        string VisuTemplate { get; }

        /// <summary>The instance (a path relative to the declaring instance, '/'-separated) whose visualization embeds it; empty: the declaring one.</summary>
        string EmbeddingTarget { get; }
    }
}
