using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
	/// <summary>
	/// Script message interface
	/// </summary>
	public class ScriptMessage : IScriptMessage
	{
		readonly IMessage _message;

		/// <summary>
		/// Wraps the message without copying it, so every property reads the live message each
		/// time.
		/// </summary>
		internal ScriptMessage(IMessage message) { _message = message; }

		internal static IScriptMessage Create(IMessage message) { return new ScriptMessage(message); }

		/// <summary>
		/// Project
		/// </summary>
		public IExtendedObject<IScriptProject> project
		{
			get
			{
				// A negative handle means the message belongs to no project; scripts get null
				// rather than an error.
				if (_message.ProjectHandle < 0) return null;
				return APEnvironment.ScriptDriverProjects.CreateScriptProject(_message.ProjectHandle);
			}
		}

		/// <summary>
		/// Object where message was created
		/// </summary>
		public IExtendedObject<IScriptObject> @object
		{
			get
			{
				// Both a project and a non-empty object guid are needed, otherwise there is no
				// object to resolve.
				if ((_message.ProjectHandle < 0) || (_message.ObjectGuid == Guid.Empty)) return null;
				return APEnvironment.ScriptDriverProjects.CreateScriptObject(project, _message.ObjectGuid);
			}
		}

		/// <summary>
		/// Position in text of message creation
		/// </summary>
		public long position { get { return _message.Position; } }

		/// <summary>
		/// Text description of position
		/// </summary>
		public string position_text
		{
			get
			{
				// Position 0 is treated as no position, so no position text is produced for it
				// even when project and object are known.
				if ((_message.ProjectHandle < 0) || (_message.ObjectGuid == Guid.Empty) || (_message.Position == 0)) return null;
				// Opens the object for reading on every access; the text is not cached.
				return APEnvironment.ObjectMgr.GetObjectToRead(_message.ProjectHandle, _message.ObjectGuid).Object.GetPositionText(_message.Position);
			}
		}

		/// <summary>
		/// Position offset
		/// </summary>
		public short position_offset { get { return _message.PositionOffset; } }

		/// <summary>
		/// Length
		/// </summary>
		public short length { get { return _message.Length; } }

		/// <summary>
		/// Textual representation
		/// </summary>
		public string text { get { return _message.Text; } }

		/// <summary>
		/// Message severity
		/// </summary>
		public Core.Messages.Severity severity { get { return _message.Severity; } }

		/// <summary>
		/// Font color for message (Color.Empty if not supported)
		/// </summary>
		public Color FontColor { get { return _message is IMessage2 ? (_message as IMessage2).FontColor : Color.Empty; } }

		/// <summary>
		/// Whether this message has a details handler
		/// </summary>
		public bool has_details_handler { get { return _message is IMessage3 && (_message as IMessage3).DetailsHandler != null; } }

		/// <summary>
		/// Invokes this message's details handler; raises an exception if the detailsHandler property is NULL
		/// </summary>
		public void call_details_handler()
		{
			var message = _message as IMessage3;
			// Checks the handler before invoking it, so scripts get a clear error instead of a
			// null delegate call.
			if (message == null || message.DetailsHandler == null)
				throw new InvalidOperationException("Message has no Details handler!");
			// The handler receives the original message, not this wrapper, together with its own
			// stored data.
			message.DetailsHandler(_message, message.DetailsHandlerData);
		}

		/// <summary>
		/// Returns message text.
		/// </summary>
		/// <returns></returns>
		public override string ToString() { return _message.Text; }

		/// <summary>
		/// Returns the Icon
		/// </summary>
		public Icon icon { get { return _message is IMessage4 ? (_message as IMessage4).Icon : null; } }

		/// <summary>
		/// Returns the number of the message
		/// </summary>
		public uint? number { get { return _message is IMessage4 ? (_message as IMessage4).Number : null; } }

		/// <summary>
		/// Returns the prefix of the message
		/// </summary>
		public string prefix { get { return _message is IMessage4 ? (_message as IMessage4).Prefix : null; } }
	}
}
