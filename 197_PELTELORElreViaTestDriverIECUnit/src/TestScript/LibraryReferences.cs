/*
 * Presents an editable list of library references as a flat tree-table with three text columns:
 * name, version and company. The model keeps the caller's list and shows each entry as a root node
 * in the same order, followed by one trailing placeholder row. Typing into the placeholder calls
 * the model's Add, which appends to the list and inserts a row just before the placeholder.
 * Clearing all three fields of an existing row removes it from both the list and the table. Row
 * position and list index must stay aligned, because Remove uses the row's position to delete from
 * the list.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript
{
	class LibraryReferencesModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
	{
		/// <summary>
		/// The list passed to the constructor is changed in place by Add and Remove, so the caller
		/// sees every edit.
		/// </summary>
		private readonly List<PELTELOR.ElreVia.TestManager.Storage.ILibraryReference> _libraries;

		public LibraryReferencesModel(List<PELTELOR.ElreVia.TestManager.Storage.ILibraryReference> libraries)
		{
			this._libraries = libraries;

			this.UnderlyingModel.AddColumn(Strings.ColumnNameName, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, true);
			this.UnderlyingModel.AddColumn(Strings.ColumnNameVersion, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, true);
			this.UnderlyingModel.AddColumn(Strings.ColumnNameCompany, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, true);

			foreach (var lref in _libraries)
			{
				this.UnderlyingModel.AddRootNode(new LibraryReferenceNode(lref, this));
			}

			// The placeholder is added last so that it stays the final root node, which Add's
			// insert position relies on.
			this.UnderlyingModel.AddRootNode(new EmptyLibraryReferenceNode(this));
		}

		internal void Remove(LibraryReferenceNode libraryRefNode)
		{
			// The row's position among the root nodes is used as the list index. This holds only
			// while rows mirror the list order and the placeholder stays last.
			var nIndex = this.UnderlyingModel.Sentinel.GetIndex(libraryRefNode);
			this._libraries.RemoveAt(nIndex);
			this.UnderlyingModel.RemoveRootNode(nIndex);
		}

		internal void Add(string stName, string stVersion, string stCompany)
		{
			// A reference with all fields empty is never created, so entering an empty string in
			// the placeholder adds nothing.
			if (string.IsNullOrEmpty(stName) && string.IsNullOrEmpty(stVersion) && string.IsNullOrEmpty(stCompany))
			{
				return;
			}
			var lref = APEnvironment.LibraryReferenceFactory.CreateLibraryReference(stName, stVersion, stCompany);
			this._libraries.Add(lref);

			// ChildCount - 1 is the placeholder's position. For example, with 2 references plus
			// the placeholder, ChildCount is 3, so the new row goes in at 2 and the placeholder
			// moves to 3.
			var nIndex = this.UnderlyingModel.Sentinel.ChildCount - 1;
			this.UnderlyingModel.InsertRootNode(nIndex, new LibraryReferenceNode(lref, this));
		}
	}

	class LibraryReferenceNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		private readonly PELTELOR.ElreVia.TestManager.Storage.ILibraryReference _libraryReference;
		private readonly LibraryReferencesModel _model;

		public LibraryReferenceNode(PELTELOR.ElreVia.TestManager.Storage.ILibraryReference libraryReference, LibraryReferencesModel model)
		{
			this._libraryReference = libraryReference;
			this._model = model;
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException();
		}

		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			throw new InvalidOperationException();
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return this._libraryReference.Name;
				case 1:
					return this._libraryReference.Version;
				case 2:
					return this._libraryReference.Company;
				default:
					// Only the three columns set up by the model exist, so any other index throws.
					throw new ArgumentException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return true;
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// An unknown column index changes no field, but the emptiness check below still runs.
			switch (nColumnIndex)
			{
				case 0:
					this._libraryReference.Name = (string)value;
					break;
				case 1:
					this._libraryReference.Version = (string)value;
					break;
				case 2:
					this._libraryReference.Company = (string)value;
					break;
			}

			// A row whose name, version and company are all null or empty is deleted. Otherwise a
			// change is raised with the row's current index.
			if (string.IsNullOrEmpty(_libraryReference.Name) && string.IsNullOrEmpty(_libraryReference.Version) && string.IsNullOrEmpty(_libraryReference.Company))
			{
				this._model.Remove(this);
			}
			else
			{
				this._model.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(null, this._model.Sentinel.GetIndex(this), this));
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			
		}
	}

	class EmptyLibraryReferenceNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
	{
		private readonly LibraryReferencesModel _model;

		public EmptyLibraryReferenceNode(LibraryReferencesModel model)
		{
			this._model = model;
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
		{
			throw new NotImplementedException();
		}

		public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
		{
			throw new NotImplementedException();
		}

		public object GetValue(int nColumnIndex)
		{
			// The placeholder shows empty text in every column.
			return "";
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return true;
		}

		public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// The edited column's value creates a new reference with the other two fields empty.
			// The placeholder itself keeps no value, so it stays blank for the next entry, and an
			// unknown column does nothing.
			switch (nColumnIndex)
			{
				case 0:
					this._model.Add((string)value, "", "");
					break;
				case 1:
					this._model.Add("", (string)value, "");
					break;
				case 2:
					this._model.Add("", "", (string)value);
					break;
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			
		}
	}
}
