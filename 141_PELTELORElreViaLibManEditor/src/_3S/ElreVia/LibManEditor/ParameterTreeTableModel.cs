/*
 * Builds the four-column row model for a library's parameter editor and keeps it in step with the
 * library manager object. The constructor sets up the columns and adds one ParameterTreeTableNode
 * per shown parameter. Each node's edit comes back through RaiseChanged, which writes the new
 * initial value into the item found by _lid and refreshes the owner's views if the library content
 * changed meanwhile. ToCSV and FromCSV export and import the value column line by line through the
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Modules;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Online;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class ParameterTreeTableModel : AbstractTreeTableModel
	{
		private readonly ILibManEditor _owner;
		/// <summary>
		/// Id of the library item; RaiseChanged looks the item up again by this id on every edit
		/// rather than keeping the item passed to the constructor.
		/// </summary>
		private readonly long _lid;
		/// <summary>
		/// Set when ItemContentChanged fires while RaiseChanged is running, which tells it to
		/// refresh the owner's views afterwards.
		/// </summary>
		private bool _refreshView;

		private readonly bool _bEditable = true;

		internal ParameterTreeTableModel(ISignature signature, ILibManItem3 libmanitem, ILibManEditor owner, bool bEditable)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");

			_bEditable = bEditable;

			Dictionary<string, IExpression> dictParams;
			// A read-only model takes its values from the library of the same name, compared
			// case-insensitively, in the owner's library manager object, and falls back to the
			// given item when none matches.
			if (!bEditable)
			{
				var lib = owner.GetLibManObject(false).GetAllLibraries(false).FirstOrDefault(l => l.Name.Equals(libmanitem.Name, StringComparison.InvariantCultureIgnoreCase)) as ILibManItem3;
				dictParams = (lib ?? libmanitem).GetParameterValues();
			}
			else
				dictParams = libmanitem.GetParameterValues();

			_lid = libmanitem.Id;

			_owner = owner;

			// Column order must match the node's index constants: 0 name, 1 type, 2 value, 3
			// comment. Only the value column is editable, and only when bEditable is set.
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnName"),
				HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				IconTextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnType"),
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			string stColumnNameInit = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnParamValueEditable");
			if (!bEditable)
			{
				stColumnNameInit = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnParamValueNotEditable");
			}
			UnderlyingModel.AddColumn(
				stColumnNameInit,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				bEditable);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnComment"),
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);

			// A hidden signature still gets its columns but no rows.
			if (VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.GEN_SIGNATURE))
			{
				return;
			}
			this.FillModelWithVariablesFromLm(signature, owner, dictParams);
		}
		public bool IsEditable()
		{
			return _bEditable;
		}

		public string[] ToCSV()
		{
			List<string> listLines = new List<string>();
			for (int i = 0; i < this.Sentinel.ChildCount; i++)
			{
				ParameterTreeTableNode pNode = this.Sentinel.GetChild(i) as ParameterTreeTableNode;
				listLines.Add(pNode.ToCSV());
			}
			return listLines.ToArray();
		}

		/// <summary>
		/// Each line must split on ';' into exactly three fields: name, type and value. Any other
		/// field count returns false at once, leaving earlier lines applied and the views
		/// unrefreshed. A line whose name and type match no row makes the result false but does not
		/// stop the loop. Example: with three rows and two matching lines, iCount ends at 2, so
		/// both values are set and the result is still false.
		/// </summary>
		public bool FromCSV(string[] lines)
		{
			bool bResult = true;
			int iCount = 0;
			string[] values;
			foreach (string stLine in lines)
			{
				values = stLine.Split(new char[] { ';' });
				if (values.Length != 3)
					return false;
				string stVariableName = values[0];
				string stType = values[1].Trim();
				string stValue = values[2].Trim();

				ParameterTreeTableNode pNode = this.FindNode(stVariableName, stType);
				if (pNode == null)
				{
					bResult = false;
					continue;
				}
				else
				{
					// This goes through the node's parser, so a value that fails to parse clears
					// the row's initial value instead of counting as a failure here.
					pNode.SetValue(2, stValue);
					iCount++;
				}
			}

			_refreshView = true;
			_owner.RefreshViews();

			if (iCount != this.Sentinel.ChildCount)
			{
				bResult = false;
			}
			return bResult;
		}

		/// <summary>
		/// This is a linear search by original name and display type text, and the first match
		/// wins.
		/// </summary>
		private ParameterTreeTableNode FindNode(string stVariableName, string stType)
		{
			for (int i = 0; i < this.Sentinel.ChildCount; i++)
			{
				ParameterTreeTableNode pNode = this.Sentinel.GetChild(i) as ParameterTreeTableNode;
				if (pNode.VariableInfo.Variable.OrgName == stVariableName && pNode.VariableInfo.DisplayType.ToString() == stType)
				{
					return pNode;
				}
			}
			return null;
		}

		private void FillModelWithVariablesFromLm(ISignature signature, ILibManEditor owner, Dictionary<string, IExpression> parameterTable)
		{
			IList<VariableInfo> listParameter;

			Guid gdApplication = Common.GetApplicationOfLibMan(owner);
			IList<VariableInfo> listInput, listOutput, listLocal;
			Common.GetAllVariables(null, signature, gdApplication, out listInput, out listOutput, out listLocal, out listParameter);

			foreach (VariableInfo variableInfo in listParameter)
			{
				if (variableInfo == null)
				{
					continue;
				}
				if (VisibilityUtil.IsHiddenVariable(signature, variableInfo.Variable, GUIHidingFlags.GEN_SIGNATURE))
				{
					continue;
				}
				// A non-null entry under the variable's name in the parameter table replaces the
				// variable's declared initial value.
				if (parameterTable != null && parameterTable.ContainsKey(variableInfo.Variable.Name))
				{
					IExpression expInitialValue = parameterTable[variableInfo.Variable.Name];
					if (expInitialValue != null)
					{
						variableInfo.ExpInitialValue = expInitialValue;
					}
				}
				// Only parameters flagged as by value, in, out, in-out or init-on-zero become
				// rows. When the signature is a program or carries the library flag, every visible
				// parameter becomes a row.
				if (variableInfo.Variable.GetFlag(VarFlag.IS_PARAM_BYVALUE) ||
					variableInfo.Variable.GetFlag(VarFlag.IS_PARAM_OUT) ||
					variableInfo.Variable.GetFlag(VarFlag.IS_PARAM_IN) ||
					variableInfo.Variable.GetFlag(VarFlag.IS_PARAM_INOUT) ||
					variableInfo.Variable.GetFlag(VarFlag.IS_INITONZERO) ||
					signature.POUType == Operator.Program ||
					(signature.GetFlag (SignatureFlag.LIBRARY)))
				{
					ParameterTreeTableNode node = new ParameterTreeTableNode(variableInfo, this);
					UnderlyingModel.AddRootNode(node);
				}
			}
		}

		/// <summary>
		/// The handler is attached before the update and removed after it, so a content change
		/// raised while the value is written or while the base notifies is caught. The value is
		/// written only when the item still exists and already has an entry under the variable's
		/// name.
		/// </summary>
		public override void RaiseChanged(TreeTableModelEventArgs e)
		{
			ILibManObject pLibManObject = _owner.GetObjectToModify().Object as ILibManObject;
			this.ListenForReloadOfViewDuringModelUpdate(pLibManObject);

			ILibManItem3 pDescItem = pLibManObject.Find(_lid) as ILibManItem3;
			if (pDescItem != null)
			{
				Dictionary<string, IExpression> parameterTable = pDescItem.GetParameterValues();
				ParameterTreeTableNode pParamNode = e.Child as ParameterTreeTableNode;
				if (pParamNode != null && parameterTable.ContainsKey(pParamNode.VariableInfo.Variable.Name))
					parameterTable[pParamNode.VariableInfo.Variable.Name] = pParamNode.VariableInfo.ExpInitialValue;
			}
			base.RaiseChanged(e);

			this.RefreshViewIfReloadedBeforeUpdatingParameterTableValues(pLibManObject);
		}

		private void ListenForReloadOfViewDuringModelUpdate(ILibManObject libManObject)
		{
			this._refreshView = false;
			libManObject.ItemContentChanged += this.LibManObject_ItemContentChanged;
		}

		private void RefreshViewIfReloadedBeforeUpdatingParameterTableValues(ILibManObject libManObject)
		{
			libManObject.ItemContentChanged -= this.LibManObject_ItemContentChanged;
			if (this._refreshView)
				_owner.RefreshViews();
		}

		private void LibManObject_ItemContentChanged(object sender, LibManItemEventArgs e)
		{
			this._refreshView = true;
		}

		internal bool IsOnline { get; set; }
	}
}
