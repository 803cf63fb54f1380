/*
 * Plain data holders with only string get/set properties and no logic: one groups diagnostics
 * output values, the other an input's header and tag.
 */
using System.Windows.Forms;
using System.Xml.XPath;

namespace DataloggerWizard
{
  /// <summary>
  /// Parameters for diagnostics output
  /// </summary>
  public class DiagnosticsParameters
  {
    public string Done { get; set; }
    public string Busy { get; set; }
    public string Error { get; set; }
    public string Status { get; set; }
    public string CurrentRecord { get; set; }
    public string MissedTriggers { get; set; }
  }

  public class InputParameters
  {
    public string Header { get; set; }
    public string InputTag { get; set; }
  }
}
