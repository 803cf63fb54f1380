/*
 * Maps compile and precompile messages from the shared message storage onto character ranges in
 * one text editor's document, keeps those ranges in step with edits, and answers which ranges
 * cover a line or an offset. MessageIndication.Create filters each message and turns its line id
 * plus column into a clamped range. The controller builds indications from messages already stored
 * when Initialize runs, then from storage events. Edits drop compile indications, shift precompile
 * ones and flag a language model update. A shared one-second Windows Forms timer then repaints the
 * text area and saves the object's editors; all wiring happens only when ShowPrecompileErrors is
 * set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// One message's range in the editor's document; its properties are set only by Create and by
	/// the insert and remove handlers.
	/// </summary>
	public class MessageIndication
	{
		public Int32 Offset
		{
			get;
			private set;
		}

		public Int32 Length
		{
			get;
			private set;
		}

		public String Text
		{
			get;
			private set;
		}

		public Severity Severity
		{
			get;
			private set;
		}

		public Boolean Precompile
		{
			get;
			private set;
		}

		public Guid ObjectGuid
		{
			get;
			private set;
		}

		public IMessage Message
		{
			get;
			private set;
		}

		private MessageIndication()
		{
		}

		/// <summary>
		/// Returns null when the message belongs to another project (handle -1 matches any project)
		/// or another object, comes from a category other than compile or precompile, is below
		/// warning severity, or has a line id the document cannot find. Example: a line starting at
		/// 120 with PositionOffset 4 and Length 10 in a 128-character document gives Offset 124,
		/// and Length is cut to 4.
		/// </summary>
		public static MessageIndication Create(IMessage message, IMessageCategory category, IECTextEditor editor)
		{
			if (message.ProjectHandle != editor.ProjectHandle && message.ProjectHandle != -1)
			{
				return null;
			}

			if (message.ObjectGuid != editor.ObjectGuid)
			{
				return null;
			}

			Boolean precompile;
			Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;
			if (categoryGuid == MessageIndicationController.GUID_COMPILEMESSAGECATEGORY)
			{
				precompile = false;
				if (_declineMessagePredicate(message))
				{
					return null;
				}
			}
			else if (categoryGuid == MessageIndicationController.GUID_PRECOMPILEMESSAGECATEGORY)
			{
				precompile = true;
				if (_declineMessagePredicate(message))
				{
					return null;
				}
			}
			else
			{
				return null;
			}

			ITextDocument doc = editor.GetTextDocument(false);
			if (doc == null)
			{
				return null;
			}
			
			Int32 line = doc.FindLineById(message.Position);
			if (line < 0)
			{
				return null;
			}

			var result = new MessageIndication();

			result.Offset = Math.Min(doc.GetLineStartOffset(line) + message.PositionOffset, doc.Length);
			// A negative message length becomes 0.
			result.Length = Math.Max(message.Length, (Int16)0);
			if (result.Offset + result.Length > doc.Length)
			{
				result.Length = doc.Length - result.Offset;
			}
			// Line breaks and tabs become spaces. Double spaces are replaced in one pass only, so
			// "a\r\n\tb" ends as "a b", but a run of three spaces still leaves two.
			result.Text = message.Text
				.Replace("\r\n", " ")
				.Replace("\r", " ")
				.Replace("\n", " ")
				.Replace("\t", " ")
				.Replace("  ", " ");
			// Text over 80 characters is cut to 80 and gets a marker appended.
			if (result.Text.Length > 80)
			{
				result.Text = result.Text.Substring(0, 80) + " [...]";
			}
			result.Severity = message.Severity;
			result.Precompile = precompile;
			result.ObjectGuid = message.ObjectGuid;
			result.Message = message;
			return result;
		}

		/// <summary>
		/// An insert at or before the start moves the whole range, and an insert inside it or at
		/// its end grows the range. Example: with Offset 10 and Length 5, inserting 3 characters at
		/// 12 gives Length 8.
		/// </summary>
		public void HandleTextInserted(Int32 offset, Int32 length, IECTextEditor editor)
		{
			if (offset <= this.Offset)
			{
				this.Offset += length;
			}
			else if (offset <= this.Offset + this.Length)
			{
				this.Length += length;
			}

			Normalize(editor);
		}

		/// <summary>
		/// A removal starting at or before the start moves the range back by the full removed
		/// length. Offset can drop below zero here, because Normalize only lowers it;
		/// GetMessageIndications skips such entries.
		/// </summary>
		public void HandleTextRemoved(Int32 offset, Int32 length, IECTextEditor editor)
		{
			if (offset <= this.Offset)
			{
				this.Offset -= length;
			}
			else if (offset <= this.Offset + this.Length)
			{
				this.Length -= length;
			}
			
			Normalize(editor);
		}

		/// <summary>
		/// Pulls the range back inside the current document so its end never passes doc.Length and
		/// its length is not negative.
		/// </summary>
		private void Normalize(IECTextEditor editor)
		{
			ITextDocument doc = editor.GetTextDocument(false);
			this.Offset = Math.Min(this.Offset, doc.Length);
			this.Length = Math.Max(this.Length, 0);
			if (this.Offset + this.Length > doc.Length)
			{
				this.Length = doc.Length - this.Offset;
			}
			this.Length = Math.Max(this.Length, 0);
		}

		/// <summary>
		/// True for every severity except Warning, Error and FatalError, so Create declines all the
		/// others.
		/// </summary>
		private static readonly Predicate<IMessage> _declineMessagePredicate = p => (p.Severity != Severity.Warning && p.Severity != Severity.Error && p.Severity != Severity.FatalError);
	}

	/// <summary>
	/// Owns the indication list for one editor and links it to the message storage, the edit
	/// control and the shared timer.
	/// </summary>
	public class MessageIndicationController
	{
		public IECTextEditor TextEditor
		{
			get;
			private set;
		}

		public List<MessageIndication> MessageIndications
		{
			get;
			private set;
		}

		/// <summary>
		/// Set whenever the list changes; the next timer tick clears it and repaints.
		/// </summary>
		private Boolean _requiresInvalidation = false;

		private Boolean _requiresUpdateLanguageModel = false;
		/// <summary>
		/// Once one save round exceeds _timeOut, later edits no longer trigger saves until
		/// ResetTimeout clears this.
		/// </summary>
		private Boolean _updateLanguageModelTakesTooLong = false;

		/// <summary>
		/// Shared by every controller. Any constructor whose editor shows precompile errors starts
		/// it, and each Initialize adds its own Tick handler.
		/// </summary>
		private static System.Windows.Forms.Timer s_timer;
		
		/// <summary>
		/// Measured in DateTime ticks of 100 ns: 5 * 100000 is 0.05 s and 0x14 * 100000 is 0.2 s.
		/// </summary>
		private Int64 _timeOut;

		/// <summary>
		/// Compared against the TypeGuidAttribute of a category object to tell compile messages
		/// from precompile ones.
		/// </summary>
		public static readonly Guid GUID_COMPILEMESSAGECATEGORY;
        public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY;

		static MessageIndicationController()
		{
			s_timer = new System.Windows.Forms.Timer();
			GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
			GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
			s_timer.Interval = 1000;
		}

		public MessageIndicationController(IECTextEditor textEditor)
		{
			if (textEditor == null)
			{
				throw new ArgumentNullException("textEditor");
			}

			TextEditor = textEditor;

			MessageIndications = new List<MessageIndication>();

			if (TextEditor.ShowPrecompileErrors)
			{
				s_timer.Start();
			}
		}

		/// <summary>
		/// Picks the save time limit, then replays messages already in storage before subscribing,
		/// so the list is complete from the start.
		/// </summary>
		public void Initialize()
		{
			if (TextEditor.ShowPrecompileErrors)
			{
				if (TextEditor.ObjectGuid == Guid.Empty)
				{
					_timeOut = 5 * 100000;
				}
				else
				{
					try
					{
						IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(TextEditor.ProjectHandle, TextEditor.ObjectGuid);
						// Objects whose type provides a language model with dependencies get the
						// longer 0.2 s limit. Other objects, an empty object id, or a failed
						// lookup get 0.05 s.
						if (typeof(ILanguageModelProviderWithDependencies).IsAssignableFrom(metaObject.ObjectType))
						{
							_timeOut = 0x14 * 100000;
						}
						else
						{
							_timeOut = 5 * 100000;
						}
					}
					catch (Exception)
					{
						_timeOut = 5 * 100000;
					}
				}
				foreach (IMessageCategory category in APEnvironment.MessageStorage.Categories)
				{
					foreach (IMessage message in APEnvironment.MessageStorage.GetMessages(category))
					{
						OnMessageAdded(category, message);
					}
				}

				APEnvironment.MessageStorage.MessageAdded += OnMessageAdded;
				APEnvironment.MessageStorage.MessagesCleared += OnMessagesCleared;
				APEnvironment.MessageStorage.MessagesRemoved += OnMessagesRemoved;
				TextEditor.SynEdControl.ContentInserted += OnSynEdControlContentInserted;
				TextEditor.SynEdControl.ContentRemoved += OnSynEdControlContentRemoved;
				s_timer.Tick += OnTimerTick;
			}
		}
		
		/// <summary>
		/// Detaches the handlers Initialize attached, under the same ShowPrecompileErrors test, and
		/// leaves the list as it is.
		/// </summary>
		public void Uninitialize()
		{
			if (TextEditor.ShowPrecompileErrors)
			{
				APEnvironment.MessageStorage.MessageAdded -= OnMessageAdded;
				APEnvironment.MessageStorage.MessagesCleared -= OnMessagesCleared;
				APEnvironment.MessageStorage.MessagesRemoved -= OnMessagesRemoved;
				TextEditor.SynEdControl.ContentInserted -= OnSynEdControlContentInserted;
				TextEditor.SynEdControl.ContentRemoved -= OnSynEdControlContentRemoved;

				if (s_timer != null)
				{
					s_timer.Tick -= OnTimerTick;
				}
			}
		}

		/// <summary>
		/// When this global option is off, both query methods return nothing, though the list is
		/// still kept up to date.
		/// </summary>
		private Boolean Enabled
		{
			get
			{
				return SmartCodingOptionsHelper.EnablePreCompileCheck;
			}
		}

		public IEnumerable<MessageIndication> GetMessageIndications(Int32 physicalLine,
			Predicate<MessageIndication> predicate)
		{
			if (TextEditor.InlineMonitoring != null
				|| !this.Enabled)
			{
				yield break;
			}

			ITextDocument doc = this.TextEditor.GetTextDocument(false);
			if (doc != null)
			{
				foreach (MessageIndication messageIndication in this.MessageIndications)
				{
					if (messageIndication.Length < 0)
					{
						continue;
					}

					if (!predicate(messageIndication))
					{
						continue;
					}

					if (messageIndication.Offset < 0
						|| messageIndication.Offset >= doc.Length)
					{
						continue;
					}
					else
					{
						Int32 startLine = 0;
						Int32 endLine = 0;
						try
						{
							startLine = doc.FindLineByOffset(messageIndication.Offset);
							// The end offset may equal doc.Length. Any lookup that throws causes
							// the entry to be skipped.
							endLine = doc.FindLineByOffset(messageIndication.Offset + messageIndication.Length);
						}
						catch
						{
							continue;
						}

						if (startLine > physicalLine || physicalLine > endLine)
						{
							continue;
						}

						yield return messageIndication;
					}
				}
			}
		}
		
		/// <summary>
		/// Among ranges covering the offset, returns the one with the smallest Severity value. Both
		/// ends are inclusive, so an offset just past a range still hits it.
		/// </summary>
		public MessageIndication GetMessageIndication(Int32 offset)
		{
			if (TextEditor.InlineMonitoring != null
				|| !this.Enabled)
			{
				return null;
			}

			foreach (MessageIndication messageIndication in MessageIndications.OrderBy(p => p.Severity))
			{
				if (messageIndication.Offset <= offset
					&& offset <= messageIndication.Offset + messageIndication.Length)
				{
					return messageIndication;
				}
			}

			return null;
		}

		/// <summary>
		/// Serves both as the replay step in Initialize and as the storage event handler.
		/// </summary>
		private void OnMessageAdded(IMessageCategory category,
			IMessage message)
		{
			MessageIndication messageIndication = MessageIndication.Create(message, category, this.TextEditor);
			if (messageIndication != null)
			{
				this.MessageIndications.Add(messageIndication);

				_requiresInvalidation = true;
			}
		}

		/// <summary>
		/// Removes matching entries only from the kind of indication tied to the event's category.
		/// Other categories are ignored.
		/// </summary>
		private void OnMessagesRemoved(Object sender,
			MessagesRemovedEventArgs args)
		{
			Guid categoryGuid = TypeGuidAttribute.FromObject(args.Category).Guid;
			if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
			{
				this.MessageIndications.RemoveAll(mi => (mi.Precompile && args.Match(mi.Message)));

				_requiresInvalidation = true;
			}
			else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY)
			{
				this.MessageIndications.RemoveAll(mi => (!mi.Precompile && args.Match(mi.Message)));

				_requiresInvalidation = true;
			}
		}

		private void OnMessagesCleared(IMessageCategory category)
		{
			Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;
			if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
			{
				this.MessageIndications.RemoveAll(mi => mi.Precompile);

				_requiresInvalidation = true;
			}
			else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY)
			{
				this.MessageIndications.RemoveAll(mi => !mi.Precompile);

				_requiresInvalidation = true;
			}
		}

		/// <summary>
		/// Any edit makes compile results stale, so they are dropped, while precompile ranges are
		/// shifted. The language model update is left to the timer.
		/// </summary>
		private void OnSynEdControlContentInserted(Object sender, ContentChangedEventArgs e)
		{
			this.MessageIndications.RemoveAll(p => !p.Precompile);
			foreach (MessageIndication messageIndication in this.MessageIndications)
			{
				messageIndication.HandleTextInserted(e.Offset, e.Length, this.TextEditor);
			}
			_requiresUpdateLanguageModel = true;
		}

		private void OnSynEdControlContentRemoved(Object sender, ContentChangedEventArgs e)
		{
			this.MessageIndications.RemoveAll(p => !p.Precompile);
			foreach (MessageIndication messageIndication in this.MessageIndications)
			{
				// Only entries starting before the removed span or ending after it are adjusted.
				// One lying entirely inside it keeps its offset and length.
				if (messageIndication.Offset < e.Offset
					|| messageIndication.Offset + messageIndication.Length > e.Offset + e.Length)
				{
					messageIndication.HandleTextRemoved(e.Offset, e.Length, this.TextEditor);
				}
			}
			_requiresUpdateLanguageModel = true;
		}

		/// <summary>
		/// Lets edits trigger saves again after they were throttled.
		/// </summary>
		internal void ResetTimeout()
		{
			_updateLanguageModelTakesTooLong = false;
		}

		/// <summary>
		/// Each tick does at most one repaint and one save round. Flags are cleared before the
		/// work, so changes made meanwhile are picked up on a later tick.
		/// </summary>
		private void OnTimerTick(Object sender, EventArgs ea)
		{
			if (_requiresInvalidation)
			{
				_requiresInvalidation = false;

				if (TextEditor.SynEdControl != null
					&& TextEditor.SynEdControl.TextArea != null)
				{
					TextEditor.SynEdControl.TextArea.Invalidate();
				}
			}

			if (_requiresUpdateLanguageModel)
			{
				_requiresUpdateLanguageModel = false;

				if (!_updateLanguageModelTakesTooLong)
				{
					Int64 ticks = DateTime.Now.Ticks;
					// The time measured covers saving every editor of this object; it is compared
					// with _timeOut.
					foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors(TextEditor.ProjectHandle, TextEditor.ObjectGuid))
					{
						APEnvironment.Engine.EditorManager.SaveEditor(editor, true);
					}
					Int64 endTicks = DateTime.Now.Ticks;
					if (endTicks - ticks > _timeOut)
					{
						_updateLanguageModelTakesTooLong = true;
					}
				}
			}
		}
	}
}
