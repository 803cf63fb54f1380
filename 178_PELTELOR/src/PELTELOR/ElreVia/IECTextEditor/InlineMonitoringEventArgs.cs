using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Event data for inline monitoring updates: the line to repaint and whether watch box widths
	/// have to be computed again.
	/// </summary>
	public class InlineMonitoringEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a new <see cref="InlineMonitoringEventArgs"/>-instance.
		/// </summary>
		/// <param name="nInvalidLine"><see cref="InvalidLine"/>.</param>
		/// <param name="bNeedWatchBoxSizeChange"><see cref="NeedWatchBoxSizeChange"/>.</param>
		public InlineMonitoringEventArgs(int nInvalidLine, bool bNeedWatchBoxSizeChange)
		{
			_nInvalidLine = nInvalidLine;
			_bNeedWatchBoxSizeChange = bNeedWatchBoxSizeChange;
		}

		/// <summary>
		/// Gets the invalidated line.
		/// </summary>
		public int InvalidLine
		{
			get { return _nInvalidLine; }
		}

		/// <summary>
		/// Gets a value indicating wether the size of a <see cref="WatchBox"/> has been changed or not.
		/// </summary>
		public bool NeedWatchBoxSizeChange
		{
			get { return _bNeedWatchBoxSizeChange; }
		}

		private int _nInvalidLine;
		private bool _bNeedWatchBoxSizeChange;
	}
}
