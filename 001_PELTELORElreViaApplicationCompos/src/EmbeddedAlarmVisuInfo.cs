using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
  /// <summary>
  /// Represents a visu that is attached to more complex visu, a visu embedded into
  /// another visu.
  /// </summary>
  public class EmbeddedAlarmVisuInfo : IAdditionalEmbeddedVisuInfo2
  {
    /// <summary>
    /// Never assigned after construction, so ProxyVisuName is always empty.
    /// </summary>
    private string m_stProxyVisuName;
    private string m_stVisuName;
    private Guid m_gdApp;
    private Dictionary<string, string> m_dictFrameVars;

    /// <summary>
    /// Creates new instance of <see cref="EmbeddedAlarmVisuInfo"/>
    /// </summary>
    /// <param name="stVisuName">The name of the embedded alarm visu</param>
    /// <param name="gdApp">The app, where to look for the alarm visu</param>
    /// <param name="frameVariables">A dictionary mapping the frame variables of this visu to the variables in the container visu</param>
    public EmbeddedAlarmVisuInfo(string stVisuName, Guid gdApp, IDictionary<string, string> frameVariables)
    {
      m_stVisuName = stVisuName;
      m_stProxyVisuName = string.Empty;
      m_gdApp = gdApp;
      // The frame variables are copied, so later changes to the caller's dictionary do not reach
      // this object; null gives an empty map.
      m_dictFrameVars = frameVariables != null ? new Dictionary<string, string>(frameVariables) : new Dictionary<string, string>();
    }

    /// <summary>
    /// The link id of the visu.
    /// </summary>
    public uint LinkId
    {
      // Always 0 for this kind of embedded visu.
      get { return 0; }
    }

    /// <summary>
    /// Name of the proxy visu, which holds target and name of the visu to embed
    /// </summary>
    public string ProxyVisuName
    {
      get { return m_stProxyVisuName; }
    }

    /// <summary>
    /// The name of target application, where the visu is implemented
    /// </summary>
    public string Target
    {
      // Always empty; the visu is located through AppGuid rather than a target name.
      get { return string.Empty; }
    }

    /// <summary>
    /// The embedded visualization's name.
    /// </summary>
    public string VisuName
    {
      get { return m_stVisuName; }
    }

    /// <summary>
    /// The GUID of the application.
    /// </summary>
    public Guid AppGuid
    {
      get { return m_gdApp; }
    }

    /// <summary>
    /// Remapping dictionary for frame variables.
    /// </summary>
    public IDictionary<string, string> FrameVariables
    {
      get { return m_dictFrameVars; }
    }
  }
}
