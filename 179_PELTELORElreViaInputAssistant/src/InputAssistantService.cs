/*
 * Opens the input assistant as a modal dialog and returns the text the user chose. Invoke bundles
 * the categories and the five argument formatters into a ServiceTarget and gives it to the dialog.
 * The dialog reports its result back through InputAssistantCompleted. After the dialog closes,
 * Invoke restores the earlier keyboard focus and returns the stored text.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	[TypeGuid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}")]
	public partial class InputAssistantService : IInputAssistantService
	{
		#region IInputAssistantService Members

		/// <summary>
		/// The five formatters are passed through unchanged and may be null. The ServiceTarget
		/// constructor rejects only a null categories array.
		/// </summary>
		public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IWin32Window owner)
		{
			// The focused control is captured before the dialog opens, because the modal dialog
			// takes focus away from it.
			Control cFocus = UIHelper.GetFirstFocusedUiElement<Control>();
			ServiceTarget target = new ServiceTarget(categories, programArgumentsFormatter, functionBlockArgumentsFormatter, functionArgumentsFormatter, actionArgumentsFormatter, methodArgumentsFormatter);

			InputAssistantDialog dlg = new InputAssistantDialog();
			dlg.Initialize(target, nProjectHandle, objectGuid);
			// ShowDialog blocks until the dialog closes. The dialog is disposed before focus is
			// restored and the result is read.
			dlg.ShowDialog(owner);
			dlg.Dispose();

			if (cFocus != null)
				cFocus.Focus();

			// This is null when the dialog closed without calling InputAssistantCompleted, because
			// the string field keeps its default value.
			return target.InsertedText;
		}

		#endregion
	}

	/// <summary>
	/// Acts as the dialog's target for one Invoke. It exposes the given categories and formatters
	/// and keeps the last completed text.
	/// </summary>
	internal class ServiceTarget : IInputAssistantTarget
	{
		private IInputAssistantCategory[] _categories;
		private IInputAssistantArgumentsFormatter _programArgumentsFormatter;
		private IInputAssistantArgumentsFormatter _functionBlockArgumentsFormatter;
		private IInputAssistantArgumentsFormatter _functionArgumentsFormatter;
		private IInputAssistantArgumentsFormatter _actionArgumentsFormatter;
		private IInputAssistantArgumentsFormatter _methodArgumentsFormatter;
		private string _stInsertedText;

		public ServiceTarget(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter)
		{
			if (categories == null)
				throw new ArgumentNullException("categories");
			_categories = categories;
			_programArgumentsFormatter = programArgumentsFormatter;
			_functionBlockArgumentsFormatter = functionBlockArgumentsFormatter;
			_functionArgumentsFormatter = functionArgumentsFormatter;
			_actionArgumentsFormatter = actionArgumentsFormatter;
			_methodArgumentsFormatter = methodArgumentsFormatter;
		}

		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get
			{
				return _functionBlockArgumentsFormatter;
			}
		}
		#region IInputAssistantTarget

		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			return _categories;
		}

		/// <summary>
		/// Each call overwrites the stored text, so only the last completion is returned.
		/// </summary>
		public void InputAssistantCompleted(string stText)
		{
			_stInsertedText = stText;
		}

		public string InsertedText { get { return _stInsertedText; } }

		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get { return _actionArgumentsFormatter; } }

		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get { return _programArgumentsFormatter; } }

		/// <summary>
		/// Always true, so the dialog never sees this target as disabled.
		/// </summary>
		public bool IsEnabled { get { return true; } }


		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get { return _methodArgumentsFormatter; } }


		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get { return _functionArgumentsFormatter; } }

		#endregion
	}
}
