/*
 * Holds the read-only visu settings of a trend recording: a placeholder, a template and an
 * optional embedding target path.
 */
namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class TrendRecordingVisu : ITrendRecordingVisu
    {
        private string m_stVisuPlaceholder;
        private string m_stVisuTemplate;
        private string m_stEmbeddingTarget;

        public TrendRecordingVisu(string stVisuPlaceholder, string stVisuTemplate, string stEmbeddingTarget = null)
        {
            m_stVisuPlaceholder = stVisuPlaceholder;
            m_stVisuTemplate = stVisuTemplate;
            // A null or whitespace target is stored as an empty string, so EmbeddingTarget is
            // never null, and callers skip empty targets instead of resolving them.
            if (string.IsNullOrWhiteSpace(stEmbeddingTarget))
                m_stEmbeddingTarget = string.Empty;
            else
                m_stEmbeddingTarget = stEmbeddingTarget;
        }

        public string EmbeddingTarget
        {
            get { return m_stEmbeddingTarget; }
        }

        public string VisuPlaceholder
        {
            get { return m_stVisuPlaceholder; }
        }

        public string VisuTemplate
        {
            get { return m_stVisuTemplate; }
        }
    }
}
