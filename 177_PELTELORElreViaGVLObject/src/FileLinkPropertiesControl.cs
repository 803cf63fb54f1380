/*
 * Edits the file link of a meta object with a name box, a browse button and two radio buttons for
 * import or export. Reload copies the stored link into the controls. The change handlers write
 * user edits back through the editor given to Initialize, creating the link property on first
 * input and removing it when the name is cleared. The shared _bDuringReload flag keeps Reload's
 * own control updates from being written back. CheckInputs runs after loads and edits and marks
 * the name box when the directory (export) or file (import) is missing.
 */
using System;
using System.Text;

using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject {
		public partial class FileLinkPropertiesControl : 
				UserControl, 
				IPropertiesEditorView, 
				IEditor {
				/// <summary>
				/// Every IEditor member delegates to this host editor, so Initialize must run
				/// before any of them is used.
				/// </summary>
				private IEditor _editor;
				private bool _bDuringReload = false;

				public void Initialize(IEditor editor) {
						if (editor == null) {
								throw new ArgumentNullException("editor");
						}
						this._editor = editor;
				}

				public Control Control {
						get { return this; }
				}
				public FileLinkPropertiesControl() {
						InitializeComponent();
				}
						#region IEditor Members

				public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead() {
						return this._editor.GetObjectToRead();
				}

				public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify() {
						return this._editor.GetObjectToModify();
				}

				public Guid ObjectGuid {
						get {
								return this._editor.ObjectGuid;
						}
				}

				/// <summary>
				/// With no link stored, only the export option is selected, matching FileLink's
				/// default direction, and the name box and error marker are left as they are.
				/// </summary>
				public void Reload() {
						try {
								this._bDuringReload = true;
								IFileLink fileLink = this.GetFileLinkToRead();
								if (fileLink == null) {
										_radioButtonExportBeforeCompile.Checked = true;
										return;
								}

								this._textBoxFileName.Text = fileLink.FileName;
								if (fileLink.Linkage == LinkType.Export) {
										_radioButtonExportBeforeCompile.Checked = true;
								} else if (fileLink.Linkage == LinkType.Import) {
										_radioButtonImportBeforeCompile.Checked = true;
								}

								this.CheckInputs();
						} finally {
								// Cleared in finally so that an exception while loading does not
								// leave the change handlers permanently suppressed.
								this._bDuringReload = false;
						}
				}


				public void SetObject(int nProjectHandle, Guid objectGuid) {

				}

				public int ProjectHandle {
						get {
								return this._editor.ProjectHandle;
						}
				}

				public void Save(bool bCommit) {

				}

				#endregion

				#region methods

				/// <summary>
				/// Returns file object to modify
				/// </summary>
				/// <returns>object to modify</returns>
				private IFileLink GetFileLinkToModify() {
						IMetaObject mo = this.GetObjectToModify();
						if (mo == null) {
								return null;
						}
						// The cast is to the concrete FileLink, so a property under this guid of
						// another IFileLink type yields null.
						return mo.GetProperty(FileLink.Guid) as FileLink;
				}

				/// <summary>
				/// Returns file object to read
				/// </summary>
				/// <returns>object to read</returns>
				private IFileLink GetFileLinkToRead() {
						IMetaObject mo = this.GetObjectToRead();
						if (mo == null) {
								return null;
						}
						return mo.GetProperty(FileLink.Guid) as FileLink;
				}

				private string I18N(string st) {
						return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
				}

				private void CheckInputs() {

						string fileName = this._textBoxFileName.Text.Trim();

						if (!string.IsNullOrEmpty(fileName)) {
								try {
										IFileLink fileLink = this.GetFileLinkToRead();
										// The direction comes from the stored link, not from the
										// radio buttons, so it reflects the handlers' last write.
										if (fileLink.Linkage == LinkType.Export) {
												// A bare name such as list.gvl yields an empty
												// directory string, which Directory.Exists rejects,
												// so the box is marked.
												string dir = Path.GetDirectoryName(fileName);
												if (!Directory.Exists(dir)) {
														this._errorProvider.SetError(this._textBoxFileName, I18N("DirectoryNotExists"));
														this._errorProvider.SetIconAlignment(this._textBoxFileName, ErrorIconAlignment.MiddleLeft);
												} else {
														this._errorProvider.SetError(this._textBoxFileName, "");
												}
										} else if (fileLink.Linkage == LinkType.Import) {
												if (!File.Exists(fileName)) {
														this._errorProvider.SetError(this._textBoxFileName, I18N("FileNotExists"));
														this._errorProvider.SetIconAlignment(this._textBoxFileName, ErrorIconAlignment.MiddleLeft);
												} else {
														this._errorProvider.SetError(this._textBoxFileName, "");
												}
										}

								} catch {
										this._errorProvider.SetError(this._textBoxFileName, I18N("DirectoryNotExists"));
										this._errorProvider.SetIconAlignment(this._textBoxFileName, ErrorIconAlignment.MiddleLeft);
								}
						} else {
								this._errorProvider.SetError(this._textBoxFileName, "");
						}
				}
				#endregion

				#region event handlers

				private void _textBoxFileName_TextChanged(object sender, EventArgs e) {
						if (this._bDuringReload) {
								return;
						}
						IMetaObject mo = this.GetObjectToModify();
						if (mo == null) {
								return;
						}
						string fileName = this._textBoxFileName.Text.Trim();

						IFileLink link = mo.GetProperty(FileLink.Guid) as IFileLink;
						if (link == null) {
								// Typing into an empty box on an object without a link adds a new
								// FileLink whose direction follows the import button. Clearing the
								// box later removes that property again.
								if (fileName != string.Empty) {
										link = new FileLink();
										link.FileName = fileName;
										if (_radioButtonImportBeforeCompile.Checked) {
												link.Linkage = LinkType.Import;
										} else {
												link.Linkage = LinkType.Export;
										}
										mo.AddProperty(link as IObjectProperty);
								}
						} else {
								if (fileName == string.Empty) {
										mo.RemoveProperty(FileLink.Guid);
								} else {
										link.FileName = fileName;
										// Resets the timestamp to the same value a new FileLink
										// starts with.
										link.TimeStamp = DateTime.MinValue.Ticks;
								}
						}

						this.CheckInputs();
				}


				/// <summary>
				/// Shows an open dialog for import or a save dialog for export, seeded with the
				/// current name. The chosen path only goes into the text box, whose TextChanged
				/// handler stores it. A cancelled dialog, or neither option checked, leaves the box
				/// unchanged.
				/// </summary>
				private void _buttonBrowse_Click(object sender, EventArgs e) {
						string file = string.Empty;
						if (this._radioButtonImportBeforeCompile.Checked) {
								OpenFileDialog dlg = new OpenFileDialog();

								dlg.DefaultExt = FileLink.FileExtension;
								dlg.Filter = FileLink.Filter;
								dlg.Title = I18N("SelectImportFile");
								dlg.FileName = _textBoxFileName.Text.Trim();
								dlg.CheckFileExists = false;
								dlg.CheckPathExists = true;

								if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) {
										file = dlg.FileName;
								}

						} else if (this._radioButtonExportBeforeCompile.Checked) {
								SaveFileDialog dlg = new SaveFileDialog();

								dlg.DefaultExt = FileLink.FileExtension;
								dlg.Filter = FileLink.Filter;
								dlg.Title = I18N("SelectExportFile");
								dlg.CreatePrompt = false;
								dlg.FileName = _textBoxFileName.Text.Trim();
								dlg.CheckFileExists = false;
								dlg.CheckPathExists = true;
								dlg.OverwritePrompt = true;
								if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) {
										file = dlg.FileName;
								}
						}
						if (file != string.Empty) {
								this._textBoxFileName.Text = file;
						}
				}

				/// <summary>
				/// Switching options raises CheckedChanged on both buttons, and each handler
				/// derives the direction from its own button, so both writes agree. While no link
				/// exists nothing is stored; the choice is read later, when TextChanged creates the
				/// link.
				/// </summary>
				private void _radioButtonImportBeforeCompile_CheckedChanged(object sender, EventArgs e) {
						if (this._bDuringReload) {
								return;
						}
						IFileLink link = this.GetFileLinkToModify();
						if (link == null) {
								return;
						}

						if (this._radioButtonImportBeforeCompile.Checked) {
								link.Linkage = LinkType.Import;
						} else {
								link.Linkage = LinkType.Export;
						}
						link.TimeStamp = DateTime.MinValue.Ticks;
						this.CheckInputs();
				}

				private void _radioButtonExportBeforeCompile_CheckedChanged(object sender, EventArgs e) {
						if (this._bDuringReload) {
								return;
						}
						IFileLink link = this.GetFileLinkToModify();
						if (link == null) {
								return;
						}
						if (this._radioButtonExportBeforeCompile.Checked) {
								link.Linkage = LinkType.Export;
						} else {
								link.Linkage = LinkType.Import;
						}
						link.TimeStamp = DateTime.MinValue.Ticks;
						this.CheckInputs();
				}
				#endregion
		}
}
