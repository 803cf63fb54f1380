namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Handler signature for inline monitoring events raised with their event arguments.
	/// </summary>
	public delegate void InlineMonitoringEventHandler(object sender, InlineMonitoringEventArgs e);
}
