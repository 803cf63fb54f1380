/*
 * View model for the variable import or export progress dialog, which confirms with the user
 * before cancelling.
 */
using PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension.ImportExport
{
		public class OnlineVarsProgressDialogVM : DIAProgressDialogVM
		{
				private readonly bool _isImport;
				private readonly IOnlineVarsController _controller;
				public OnlineVarsProgressDialogVM(IOnlineVarsController controller, bool isImport, string title)
						: base(title, true, controller)
				{
						_controller = controller;
						_isImport = isImport;
				}

				/// <summary>
				/// Pauses the controller while the prompt is open. Yes, the default, cancels and
				/// returns true; No resumes the controller and returns false.
				/// </summary>
				public override bool Cancel()
				{
						_controller.Pause();
						var msgPlaceHolder = _isImport ? Resource.VARIABLE_IMPORT_CANCEL : Resource.VARIABLE_EXPORT_CANCEL;
						if (APEnvironment.Engine.MessageService.Prompt(msgPlaceHolder, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
						{
								_controller.Cancel();
								return true;
						}

						_controller.Continue();
						return false;
				}

		}
}
