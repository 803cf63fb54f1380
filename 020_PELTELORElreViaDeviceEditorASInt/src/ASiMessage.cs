/*
 * Message objects and a category for AS-i errors. ASiMessage carries text, severity and an
 * optional object guid. It reports a project handle of -1 and zero for position, offset and
 * length. ASiMessageCategory names the category "ASI Error" and supplies no icon.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using Strings = PELTELOR.ElreVia.DeviceEditorASInterface.Strings;

namespace PELTELOR.ElreVia.DeviceEditorASInterface {
	#region errorMessage
	public class ASiMessage : IMessage {
		private string _stMessage;
		private Severity _severity;
		/// <summary>
		/// Stays Guid.Empty when the two-argument constructor is used.
		/// </summary>
		private Guid _objectGuid = Guid.Empty;

		public ASiMessage(string stMessage, Severity severity) {
			this._stMessage = stMessage;
			this._severity = severity;
		}
		public ASiMessage(string stMessage, Severity severity, Guid objectGuid) {
			this._stMessage = stMessage;
			this._severity = severity;
			this._objectGuid = objectGuid;
		}
		
		public int ProjectHandle {
			get {
				// Fixed at -1 rather than taken from any project.
				return -1;
			}
		}
		public Guid ObjectGuid {
			get {
				return this._objectGuid;
			}
		}

		/// <summary>
		/// All location fields are zero, so the message carries no text position.
		/// </summary>
		public long Position {
			get {
				return 0;
			}
		}

		public short PositionOffset {
			get {
				return 0;
			}
		}

		public short Length {
			get {
				return 0;
			}
		}

		public string Text {
			get { 
				return this._stMessage;
			}
		}

		public Severity Severity {
			get { 
				return this._severity;
			}
		}

	}

	#region ASiMessageCategory
	[TypeGuid("{AB7E1BE9-5B66-49a8-865F-81C856677EB6}")]	
	internal class ASiMessageCategory : IMessageCategory {
		#region IMessageCategory member
		public string Text {
			get { 
				return "ASI Error";
			}
		}
		/// <summary>
		/// Null, so the category has no icon of its own.
		/// </summary>
		public System.Drawing.Icon Icon {
			get { 
				return null;
			}
		}
		#endregion
	}
	#endregion

	#endregion
}
