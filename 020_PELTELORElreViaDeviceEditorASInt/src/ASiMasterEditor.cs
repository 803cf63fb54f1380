/*
 * Editor for an AS-i master connector that shows only the master configuration page in place of
 * the generic parameter editor. Reload registers the page with this editor on first use and
 * unregisters it when the page is disposed. Save writes the page only on commit. Exceptions from
 * either are shown as an information message rather than passed on.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.DeviceEditorASInterface {
	using Strings = PELTELOR.ElreVia.DeviceEditorASInterface.Strings;


	public class ASiMasterEditor : AbstractDeviceEditor {

		private EditorPages.MasterConfigPage _configPage = new EditorPages.MasterConfigPage();
		private bool _bInit;
		
		public ASiMasterEditor() {
		}

		public override bool HideGenericEditor {
			get {
				return true;
			}
		}

		public override IEditorPage[] Pages {
			get {
				return new IEditorPage[] {
					this._configPage
				};
			}
		}

		public override void Reload() {
			try {
				// The flag keeps registration and the Disposed handler to a single time, however
				// often the frame reloads.
				if (this._bInit == false) {
					this._configPage.register(this);
					this._configPage.Disposed += delegate{ 
						this._configPage.unregister();
					};
					this._bInit = true;
				}

				this._configPage.Reload();

			}
			catch (Exception exp) {
				APEnvironment.MessageService.Information(exp.ToString (), "Exception", new object[0]);
			}
		}

		/// <summary>
		/// Without a commit nothing is written, so pending page edits are kept only in the page.
		/// </summary>
		public override void Save(bool bCommit) {
			if (bCommit) {
				try {
					this._configPage.Save(bCommit);
				}
				catch (Exception exp) {
					APEnvironment.MessageService.Information(exp.ToString (), "Exception", new object[0]);
				}
			}
		}

		protected override void OnParameterChanged(Object sender, ParameterChangedEventArgs e) {
		}

	}

}
