/*
 * Callback type carrying a list of IGeoInfo elements, used by the ICNCSubEditor.QueueChanged
 * event.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using System.Collections.Generic;

	public delegate void NewQueue(List<IGeoInfo> queue);
}
