/*
 * Pairs a placeholder name with the IAdditionalEmbeddedVisuInfo to show there, storing both as the
 * constructor receives them and returning them unchanged through read-only properties.
 */
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
  internal class TargetEmbeddedVisu : ITargetEmbeddedVisuInfo
  {
    private string m_stPlaceholder;
    private IAdditionalEmbeddedVisuInfo m_embVisuInfo;
    
    public TargetEmbeddedVisu(string stPlaceholder, IAdditionalEmbeddedVisuInfo embVisuInfo)
    {
      m_stPlaceholder = stPlaceholder;
      m_embVisuInfo = embVisuInfo;
    }

    public IAdditionalEmbeddedVisuInfo EmbeddedVisuInfo
    {
      get { return m_embVisuInfo; }
    }

    public string Placeholder
    {
      get { return m_stPlaceholder; }
    }
  }
}
