// Written for this build: the calls of the navigator's rendering and action button callbacks that 181's nodes make
// (this piece of TreeTableModel was not shipped).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public partial class TreeTableModel
	{
		/// <summary>
		/// Lets the callbacks change how an object row is drawn: first the icon callbacks of the extensions
		/// (they may replace the picture), then the navigator's own rendering callback, then those of the
		/// extensions; each sees what the ones before it left.
		/// </summary>
		internal void CallRenderingCallback(IMetaObjectStub mos, ref Image image, ref string text, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] aDecoratingIcons)
		{
			foreach (NavigatorIconCallback iconCallback in _extendedIconCallbacks)
				iconCallback(_control, mos, _renderingCallbackData, ref image);

			if (_renderingCallback != null)
				_renderingCallback(_control, mos, _renderingCallbackData, ref text, ref foreColor, ref backColor, ref fontStyle, ref aDecoratingIcons);

			foreach (NavigatorRenderingCallback renderingCallback in _extendedRenderingCallbacks)
				renderingCallback(_control, mos, _renderingCallbackData, ref text, ref foreColor, ref backColor, ref fontStyle, ref aDecoratingIcons);
		}

		/// <summary>Lets the project rendering callbacks of the extensions change how the project row is drawn.</summary>
		internal void CallRenderingCallback(int nProjectHandle, ref string text, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] aDecoratingIcons)
		{
			foreach (NavigatorProjectRenderingCallback projectRenderingCallback in _projectRenderingCallbacks)
				projectRenderingCallback(_control, nProjectHandle, ref text, ref foreColor, ref backColor, ref fontStyle, ref aDecoratingIcons);
		}

		/// <summary>Asks the action button callbacks of the extensions for the buttons of an object row.</summary>
		internal void CallActionButtonCallback(IMetaObjectStub mos, ref Icon[] aActionButtonIcons, ref NavigatorActionButtonExecuteCallback[] aActionButtonExecuteCallbacks)
		{
			foreach (NavigatorActionButtonCallback actionButtonCallback in _actionButtonCallbacks)
				actionButtonCallback(_control, mos.ProjectHandle, mos, ref aActionButtonIcons, ref aActionButtonExecuteCallbacks);
		}

		/// <summary>Asks the action button callbacks of the extensions for the buttons of the project row.</summary>
		internal void CallActionButtonCallback(int nProjectHandle, ref Icon[] aActionButtonIcons, ref NavigatorActionButtonExecuteCallback[] aActionButtonExecuteCallbacks)
		{
			foreach (NavigatorActionButtonCallback actionButtonCallback in _actionButtonCallbacks)
				actionButtonCallback(_control, nProjectHandle, null, ref aActionButtonIcons, ref aActionButtonExecuteCallbacks);
		}
	}
}
