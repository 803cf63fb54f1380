/*
 * Represents one parameter as a childless row of the parameter table. It reads name, type, initial
 * value and comment from its VariableInfo and accepts edits only in the value column. An accepted
 * edit is parsed as an initialisation expression, stored on the VariableInfo and reported to the
 * owning model's RaiseChanged.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal class ParameterTreeTableNode : ITreeTableNode
	{
		private readonly ParameterTreeTableModel _model;
		private const int COLIDX_NAME = 0;
		private const int COLIDX_TYPE = 1;
		public const int COLIDX_INITIAL = 2;
		private const int COLIDX_COMMENT = 3;



		/// <summary>
		/// Loaded once for all rows from an embedded icon resource and shown next to every name.
		/// </summary>
		private static readonly Image s_imageVarParameter;

		static ParameterTreeTableNode()
		{
			s_imageVarParameter = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ParameterTreeTableNode), "PELTELOR.ElreVia.LibManEditor.Resources.VarParameter.ico").Handle);
		}
		public ParameterTreeTableNode(VariableInfo variableInfo, ParameterTreeTableModel model)
		{
			if (variableInfo == null)
				throw new ArgumentNullException("variableInfo");

			this.VariableInfo = variableInfo;
			_model = model;
		}
		public VariableInfo VariableInfo { get; private set; }

		#region ITreeTableNode members

		public bool HasChildren
		{
			get {return false; }
		}
		public int ChildCount
		{
			get { return 0; }
		}
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					return new IconLabelTreeTableViewCellData(s_imageVarParameter, this.VariableInfo.Variable.OrgName);
				case COLIDX_TYPE:
					// A missing type, value or comment is shown as an empty string rather than
					// null.
					return this.VariableInfo.DisplayType == null ? string.Empty : this.VariableInfo.DisplayType.ToString();
				case COLIDX_INITIAL:
					return this.VariableInfo.ExpInitialValue == null ? string.Empty : this.VariableInfo.ExpInitialValue.ToString();
				case COLIDX_COMMENT:
					return this.VariableInfo.Variable.Comment == null ? string.Empty : this.VariableInfo.Variable.Comment;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// A string value is scanned and parsed. A parse error clears the value without notifying
		/// the model, and a parser without IParser5 support changes nothing. A non-string value
		/// leaves the expression as it is but still notifies the model.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex != COLIDX_INITIAL)
				throw new InvalidOperationException("This node is read-only.");

			string stValue = value as string;
			if (stValue != null)
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stValue, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);

				if (parser is IParser5)
				{
					IExpression expr = (parser as IParser5).ParseInitialisation();
					if (expr is IErrorExpression)
					{
						this.VariableInfo.ExpInitialValue = null;
						return;
					}

					this.VariableInfo.ExpInitialValue = expr;
					_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
				}
			}
			else
			{
				_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// Editing is blocked while the model is flagged online, a flag ParameterView sets from the
		/// login state.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return COLIDX_INITIAL == nColumnIndex && !_model.IsOnline;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}
		#endregion

		public string ToCSV()
		{
			return this.VariableInfo.ToCSV();
		}
	}
}
