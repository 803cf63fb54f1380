/*
 * Drives an extract-function dialog. ExtractFunctionModel keeps an editable copy of the extraction
 * configuration, checks the new name, and after each change reruns the extraction so its listener
 * gets a preview of the rewritten call site and of the extracted function. ParameterListModel
 * shows the parameters as a flat table with read and write checkbox columns. Each ParameterNode
 * edit flips one access flag and hands the whole array back through SetParameters, which rebuilds
 * the preview. STSnippetEditor wraps an ST implementation object in action and meta objects and
 * turns text offsets into source ranges based on line ids.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ExtractFunction;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.StaticAnalysis;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ExtractFunction.Dialog
{
	public class ExtractFunctionModel : IExtractFunctionViewListener
	{
		NameChecker _nameChecker;
		IExtractFunctionModelListener _modelListener;
		ParameterListModel _paramListModel;
		/// <summary>
		/// BaseConfiguration is kept unchanged so that ResetParameters can restore it.
		/// Configuration is the working copy that the dialog edits.
		/// </summary>
		ExtractFunctionConfiguration BaseConfiguration;
		ExtractFunctionConfiguration Configuration;
		/// <summary>
		/// Set only while Initialize runs, so SetName and SetReturnParameter skip their previews
		/// and a single preview is built at the end.
		/// </summary>
		bool _inInit;

        /// <summary>
        /// Returns a duplicate in which the parameter chosen as return value gets AccessFlag.None,
        /// while the working copy keeps its flags for the table. For example, with ReturnParameter
        /// 2, Parameters[2] is rebuilt with the same Variable and no access.
        /// </summary>
        public ExtractFunctionConfiguration FinalConfiguration
        {
            get
            {
				var config = Configuration.Duplicate();
                if (config.ReturnParameter >= 0)
                    config.Parameters[config.ReturnParameter] = new ExtractFunctionParameter(config.Parameters[config.ReturnParameter].Variable, AccessFlag.None);
                return config;
            }
        }

        public ExtractFunctionModel(ExtractFunctionConfiguration config, IPreCompileContext2 precom, IExtractFunctionModelListener modelListener)
		{
			BaseConfiguration = config;
			Configuration = config.Duplicate();
			// The checker uses the extract type derived from the source POU type and a precompile
			// scope of the source POU, both to validate names and to produce free ones.
			_nameChecker = new NameChecker(
                ExtractionPerformer.GetExtractType(config.Signature.POUType),
				precom.CreatePrecompileScope(Configuration.PouGuid));
			_modelListener = modelListener;
            _paramListModel = new ParameterListModel(this);
        }

		public void SetName(string newName)
		{
			// The check result is forwarded as it is, and the name is stored even if the check
			// reports a problem, so the preview follows whatever the user typed.
			var msg = _nameChecker.Check(newName);
			_modelListener.ShowErrorMessage(EEditorPosition.NewName, msg);
			Configuration.NewName = newName;
			_modelListener.SetName(Configuration.NewName);
			if (!_inInit)
				UpdateResult();
        }

        public void SetReturnParameter(string output)
        {
			// An empty string clears the return value. Otherwise the loop does not break, so the
			// last parameter with a matching Variable wins, and no match leaves -1.
			if (output == string.Empty)
			{
				Configuration.ReturnParameter = -1;
			}
			else
			{
				Configuration.ReturnParameter = -1;
				for (int i = 0; i < Configuration.Parameters.Length; i++)
				{
					if (Configuration.Parameters[i].Variable == output)
						Configuration.ReturnParameter = i;
				}
			}
            _modelListener.SetReturnParameter(output);
			if (!_inInit)
				UpdateResult();
		}

        /// <summary>
        /// Runs the extraction on FinalConfiguration and reads the source POU's current text. It
        /// turns the selection's position into an absolute offset and replaces the selected span
        /// with the new call. The listener gets the offset and the call's length to mark it. For
        /// example, a line starting at 120 with char_pos 4 and length 10 replaces characters 124 to
        /// 133.
        /// </summary>
        private void UpdateResult()
        {
			var config = FinalConfiguration;
            var res = ExtractionPerformer.Perform(config);

            var textDocument = Helper.GetPOUImplementationTextdocument(APEnvironment.ObjectMgr.GetObjectToRead(config.ProjectHandle, config.PouGuid).Object);

            var text = textDocument.GetText(0, textDocument.Length);
            // The split yields a line id rather than a line index, which is why the line is looked
            // up with FindLineById.
            PositionHelper.SplitPosition(config.SourceRange.Position, out long position, out short char_pos);
            var offset = textDocument.GetLineStartOffset(textDocument.FindLineById(position)) + char_pos;
            var newText = text.Remove(offset, config.SourceRange.Length).Insert(offset, res.NewCall);

            _modelListener.UpdateCallContext(newText, offset, res.NewCall.Length);

            _modelListener.UpdateExtractedFunction(res.NewInterface + System.Environment.NewLine + res.NewImplementation);
        }

		/// <summary>
		/// Fixes a free name, installs the table model, offers return candidates and fills the
		/// table, then builds one preview once _inInit is cleared.
		/// </summary>
		public void Initialize()
		{
			_inInit = true;
			Configuration.NewName = _nameChecker.GetFreeName(Configuration.NewName);
			SetName(Configuration.NewName);
            _modelListener.SetParameterTableModel(_paramListModel);
			// The equality test offers only parameters whose access is exactly Out, so an In|Out
			// parameter is not a candidate. When exactly one candidate exists, it is preselected.
			var inOutParameters = Configuration.Parameters.Where(p => p.Access == AccessFlag.Out).Select(p => p.Variable).ToArray();
            _modelListener.SetPossibleReturnParameters(inOutParameters);
			if (inOutParameters.Length == 1)
				SetReturnParameter(inOutParameters[0]);
			// Refill copies the array, so table edits reach Configuration only through
			// SetParameters.
			_paramListModel.Refill(Configuration.Parameters);
			_inInit = false;
			UpdateResult();
		}

		public void SetParameters(ExtractFunctionParameter[] parameters)
		{
			// The incoming array is copied, so it does not share storage with the table's own
			// array.
			Configuration.Parameters = parameters.ToArray();
            var inOutParameters = Configuration.Parameters.Where(p => p.Access == AccessFlag.Out).Select(p => p.Variable).ToArray();
            _modelListener.SetPossibleReturnParameters(inOutParameters);
			UpdateResult();
		}

		/// <summary>
		/// Restores the original parameters but keeps the user's name, which Initialize then passes
		/// through GetFreeName again.
		/// </summary>
		public void ResetParameters()
		{
			var name = Configuration.NewName;
			Configuration = BaseConfiguration.Duplicate();
			Configuration.NewName = name;
			Initialize();
		}
	}

	public class ParameterListModel : AbstractTreeTableModel
	{
		/// <summary>
		/// These indexes match the order of the AddColumn calls in the constructor.
		/// </summary>
		public const int COLLUMN_READ_ACCESS = 0;
		public const int COLLUMN_WRITE_ACCESS = 1;
		public const int COLLUMN_NAME = 2;

		TreeTableView _treeTable;
		ExtractFunctionModel _model;
		ExtractFunctionParameter[] _params;

        public ParameterListModel(ExtractFunctionModel model)
		{
			UnderlyingModel.AddColumn("", HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn("", HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn("Parameter", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_model = model;
		}

		/// <summary>
		/// Each checkbox column is twice its icon's width, and the name column takes the rest. For
		/// example, 16-pixel icons in a 300-pixel view give widths of 32, 32 and 236.
		/// </summary>
		public void SetTreeTableView(TreeTableView view)
		{
			_treeTable = view;
			ImageList list = new ImageList();
			list.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ParameterListModel), "PELTELOR.ElreVia.ExtractFunction.Dialog.Icons.ReadSmall.ico"));
			list.Images.Add(APEnvironment.Engine.ResourceManager.GetIcon(typeof(ParameterListModel), "PELTELOR.ElreVia.ExtractFunction.Dialog.Icons.WriteSmall.ico"));
			_treeTable.SmallImageList = list;
			_treeTable.Columns[0].ImageIndex = 0;
			_treeTable.Columns[1].ImageIndex = 1;
			_treeTable.Columns2[0].Width = list.Images[0].Width * 2;
			_treeTable.Columns2[1].Width = list.Images[1].Width * 2;
			_treeTable.Columns2[2].Width = _treeTable.Width - list.Images[0].Width * 2 - list.Images[1].Width * 2;
		}

		public void Refill(ExtractFunctionParameter[] parameters)
		{
			try
			{
				// _treeTable stays null until SetTreeTableView is called. The finally block
				// ensures that EndUpdate pairs with BeginUpdate even if filling throws.
				_treeTable?.BeginUpdate();
				UnderlyingModel.ClearRootNodes();
				_params = parameters.ToArray();
				for (int i = 0; i < _params.Length; i++)
				{
					// Each root node holds only its index into _params, so nodes are recreated on
					// every refill.
					UnderlyingModel.AddRootNode(new ParameterNode(i, this));
				}
			}
			finally
			{
				_treeTable?.EndUpdate();
			}

		}

		public ExtractFunctionParameter GetValue(int idx)
		{
			return _params[idx];
		}

		/// <summary>
		/// Replaces the parameter at idx, notifies the view for that node, and pushes the whole
		/// array to the dialog model, which copies it and rebuilds the preview.
		/// </summary>
		public void SetAccess(int idx, AccessFlag access, ITreeTableNode node)
		{
			_params[idx] = new ExtractFunctionParameter(_params[idx].Variable, access);
			RaiseChanged(new TreeTableModelEventArgs(null, -1, node));
			_model.SetParameters(_params);
		}
	}

	public class ParameterNode : ITreeTableNode
	{
		ParameterListModel _model;
		int _idx;

		public ParameterNode(int idx, ParameterListModel model)
		{
			_idx = idx;
			_model = model;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case ParameterListModel.COLLUMN_READ_ACCESS:
					return (_model.GetValue(_idx).Access.HasFlag(AccessFlag.In));
				case ParameterListModel.COLLUMN_WRITE_ACCESS:
					return (_model.GetValue(_idx).Access.HasFlag(AccessFlag.Out));
				case ParameterListModel.COLLUMN_NAME:
					return _model.GetValue(_idx).Variable;
				default:
					return null;
			}
		}

        public bool IsEditable(int nColumnIndex)
        {
			return nColumnIndex != ParameterListModel.COLLUMN_NAME;
        }

		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case ParameterListModel.COLLUMN_READ_ACCESS:
					// Clears this column's flag and sets it again only when the box is checked.
					// For example, In|Out with the read box unchecked becomes Out.
					_model.SetAccess(_idx, (_model.GetValue(_idx).Access & ~AccessFlag.In) | ((bool)value ? AccessFlag.In : AccessFlag.None), this);
					break;
				case ParameterListModel.COLLUMN_WRITE_ACCESS:
					_model.SetAccess(_idx, (_model.GetValue(_idx).Access & ~AccessFlag.Out) | ((bool)value ? AccessFlag.Out : AccessFlag.None), this);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Parameters form a flat list, so a node has no parent or children.
		/// </summary>
		public int ChildCount { get { return 0; } }

		public bool HasChildren => false;

		public ITreeTableNode Parent => null;

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2) { }
	}

	[TypeGuid("{1D94AE03-E740-4FDF-B97E-5F583E7E5AFA}")]
	public class STSnippetEditor : IEditor, ISTSnippetEditor
	{
		private ISTImplementationObject _stImplObject;
		STSnippetMetaObject _metaObject;
		IActionObject2 _actionObject;
		Guid _guidObject = Guid.Empty;

		public STSnippetEditor() : this(Guid.Empty, APEnvironment.CreateSTImplementationObject(), new LocalUniqueIdGenerator())
		{
		}

		/// <summary>
		/// The action object takes the implementation, the text document gets the id generator, and
		/// the meta object is built on the action object and the guid.
		/// </summary>
		public STSnippetEditor(Guid objectGuid, ISTImplementationObject implObj, IUniqueIdGenerator idGenerator)
		{
			if (implObj == null)
				throw new ArgumentNullException("implObj");
			_stImplObject = implObj;
			_guidObject = objectGuid;

			_actionObject = APEnvironment.CreateActionObject();
			_actionObject.SetImplementation(_stImplObject);
			_stImplObject.TextDocument.SetUniqueIdGenerator(idGenerator);
            _metaObject = new STSnippetMetaObject(_actionObject, _guidObject);
        }

        /// <summary>
        /// Does the reverse of the position split in UpdateResult. The column is the offset minus
        /// the line start, cast to short, and it is combined with the line id. For example, offset
        /// 124 on a line starting at 120 gives column 4.
        /// </summary>
        public SourceRange GetSourceRange(int offset, int length)
		{
			var lineInd = _stImplObject.TextDocument.FindLineByOffset(offset);
			short column = (short)(offset - _stImplObject.TextDocument.GetLineStartOffset(lineInd));
			return new SourceRange(PositionHelper.CombinePosition(_stImplObject.TextDocument.GetLineId(lineInd), column), length);
		}

		public string STContent
		{
			get { return _stImplObject.TextDocument.Text; }
			set { _stImplObject.TextDocument.Text = value; }
		}

		public ISTImplementationObject Implementation
		{
			get { return _stImplObject; }
		}

		public IMetaObject GetObjectToRead()
		{
			return _metaObject;
		}

		public void Reload()
		{
		}

		public Guid ObjectGuid
		{
			get { return _guidObject; }
			// Also updates the meta object, so both report the same guid.
			internal set
			{
				_guidObject = value;
				_metaObject.ObjectGuid = _guidObject;
			}
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
		}

		/// <summary>
		/// Returns -1 when Projects is null or there is no primary project.
		/// </summary>
		public int ProjectHandle => APEnvironment.Engine.Projects?.PrimaryProject == null ? -1 : APEnvironment.Engine.Projects.PrimaryProject.Handle;

		public void Save(bool bCommit)
		{

		}

		public IMetaObject GetObjectToModify()
		{
			return _metaObject;
		}
	}
}
