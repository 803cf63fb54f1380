/*
 * Supplies MMessage, the IMessage that UpdatePersistentVarlist uses to report pointer warnings and
 * type-change messages against the persistent variable object.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Jobs;
using PELTELOR.ElreVia.Core.VarDecl;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.GVLObject
{
	public partial class PersistentVariableManager
	{
		#region MMessage
		/// <summary>
		/// Implementation of the IMessage interface.
		/// </summary>

		internal class MMessage : IMessage
		{
			/// <summary>
			/// var may be null for messages about the whole object. Position, offset and length
			/// then all report 0.
			/// </summary>
			internal MMessage(IMetaObject mopers, string stMessage, IVariable var, Severity sev)
			{
				_mopers		= mopers;
				_stMessage	= stMessage;
				_var		= var;
				_severity	= sev;
			}

			private IMetaObject _mopers;

			private IVariable	_var;

			private string		_stMessage		= string.Empty;

			private Severity		_severity		= Severity.Information;

			public int ProjectHandle
			{
				get
				{
					return _mopers.ProjectHandle;
				}
			}

			public Guid ObjectGuid
			{
				get
				{
					return _mopers.ObjectGuid;
				}
			}

			public long Position
			{
				get
				{
					if (_var == null) return 0;
					return _var.SourcePosition.Position;
				}
			}

			public short PositionOffset
			{
				get
				{
					if (_var == null) return 0;
					return _var.SourcePosition.PositionOffset;
				}
			}

			public short Length
			{
				get
				{
					if (_var == null) return 0;
					// The length of the variable's name, cast to short, so the reported span
					// covers the name.
					return (short)_var.OrgName.Length;
				}
			}

			public string Text
			{
				get
				{
					return _stMessage;
				}
			}

			public Severity Severity
			{
				get
				{
					return _severity;
				}
			}
		}
		#endregion
	}

}
