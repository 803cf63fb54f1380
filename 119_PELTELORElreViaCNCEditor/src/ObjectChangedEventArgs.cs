using System; // EventArgs

namespace PELTELOR.ElreVia.CNCEditor
{
	/// <summary>
	/// Event data for a CNC program that has been updated from the editor text.
	/// </summary>
	internal class ObjectChangedEventArgs : EventArgs
	{
		public ObjectChangedEventArgs(ICNCDin66025Object cnc)
		{
			m_cnc = cnc;
		}

		public ICNCDin66025Object Object {
			get { return m_cnc; }
		}

		#region Private part

		private ICNCDin66025Object m_cnc;

		#endregion
	}
}
