/*
 * Represents one format-check finding on an NWL object, carrying its project handle, object GUID,
 * position, text, severity and repair context, and offering Authorize as its details handler with
 * the repair context as handler data. When that handler runs, it opens the object's default editor
 * at the stored position and, if the data is a RepairContext, asks the user whether to apply the
 * guessed repair. On any answer but Cancel it checks the object out, finds the item by id with a
 * visitor, marks it Fixed and may clear or move its modifier flags. It then drops this object's
 * messages from the format-check category and commits the object.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	public class NWLFormatCheckMessage
		: IMessage3, IMessage2, IMessage
	{
		private string _stText = null;
		private Severity _severity;
		private int _nProjectHandle = 0;
		private Guid _objectGuid = Guid.Empty;
		private long _lPosition = 0;
		/// <summary>
		/// Returned as DetailsHandlerData, so Authorize receives it as its data argument; when it
		/// is null, Authorize only opens the editor and returns.
		/// </summary>
		private RepairContext _repairContext = null;

		public int ProjectHandle 
		{ 
			get { return _nProjectHandle; } 
		}

		public Guid ObjectGuid 
		{
			get { return _objectGuid; }
		}

		public long Position
		{
			get { return _lPosition; }
		}

		/// <summary>
		/// Always zero, as is Length: the message points at Position alone, with no offset or span.
		/// </summary>
		public short PositionOffset
		{
			get { return 0; }
		}

		public short Length
		{
			get { return 0; }
		}

		public string Text
		{
			get { return _stText; }
		}

		public Severity Severity
		{
			get { return _severity; }
		}

		public MessageDetailsHandler DetailsHandler
		{
			// A new delegate is built on each read, bound to this instance's project handle, GUID
			// and position.
			get { return new MessageDetailsHandler(Authorize); }
		}

		public object DetailsHandlerData
		{
			get { return _repairContext; }
		}

		public Color FontColor
		{
			get { return System.Drawing.Color.Empty; }
		}

		public NWLFormatCheckMessage(int nProjectHandle, Guid objectGuid, long lPosition, string stText, Severity severity, RepairContext repairContext)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_lPosition = lPosition;
			_stText = stText;
			_severity = severity;
			_repairContext = repairContext;
		}

		private void Authorize(IMessage msg, object data)
		{
			IMetaObjectStub objMeta = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			Type objType = objMeta.ObjectType;
			Type[] embeddedObjectTypes = objMeta.EmbeddedObjectTypes;
			Guid viewFactoryGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objType, embeddedObjectTypes);
			IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(objMeta, viewFactoryGuid, null);
			if (editorView != null)
			{
				long referencePosition = PositionHelper.CombinePosition(_lPosition, 0);
				editorView.Select(referencePosition, 0);
			}

			// Any data that is not a RepairContext, including null, stops here after the editor
			// has been opened.
			if (!(data is RepairContext repairContext))
			{
				return;
			}

			string stMessage = "?";
			PromptResult defaultChoice = PromptResult.No;
			PromptChoice availableChoiceSet = PromptChoice.YesNo;
			// ClearModifier and LeaveAsIs share one question and differ only in the default
			// answer; TransferRight also offers Cancel. Any other action keeps the "?" text, the
			// No default and the YesNo choice.
			switch (repairContext.GuessAction)
			{
				case GuessAction.ClearModifier:
					stMessage = Resources.NWLClearOrLeave;
					defaultChoice = PromptResult.Yes;
					break;
				case GuessAction.LeaveAsIs:
					stMessage = Resources.NWLClearOrLeave;
					defaultChoice = PromptResult.No;
					break;
				case GuessAction.TransferRight:
					stMessage = Resources.NWLTransferOrLeave;
					defaultChoice = PromptResult.Yes;
					availableChoiceSet = PromptChoice.YesNoCancel;
					break;
			}

			if (!string.IsNullOrEmpty(repairContext.Hint))
			{
				stMessage += "\r\n\r\n" + repairContext.Hint;
			}

			PromptResult pr = Common.ShowPrompt(stMessage, availableChoiceSet, defaultChoice, "NWLAuthorizeModifier");
			// Cancel leaves the object alone; a No answer still marks the item Fixed below and
			// only skips the flag change.
			if (pr == PromptResult.Cancel)
			{
				return;
			}

			IMetaObject objToModify = null;
			try
			{
				objToModify = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				// The repair works on the last embedded object, and only when it is an NWL
				// implementation.
				if (objToModify.Object.EmbeddedObjects.Length == 0)
				{
					return;
				}

				IEmbeddedObject embeddedObj = objToModify.Object.EmbeddedObjects[objToModify.Object.EmbeddedObjects.Length - 1];
				if (!(embeddedObj is INWLImplementationObject2 embeddedObject))
				{
					return;
				}

				NWLItemFinder itemFinder = new NWLItemFinder(repairContext.ItemId);
				embeddedObject.Accept(new NWLItemVisitor(itemFinder));
				// The item is marked Fixed whatever the answer, so the repairer in
				// NWLFormatRepairer no longer moves or clears its flags.
				if (itemFinder.Item is IBoxTree item)
				{
					(item.Flags as Flags).Fixed = true;

					if (pr == PromptResult.Yes || pr == PromptResult.OK)
					{
						if (repairContext.GuessAction == GuessAction.ClearModifier || repairContext.GuessAction == 0)
						{
							(item.Flags as IFlags2).CopyFrom(new Flags());
						}
						else if (repairContext.GuessAction == GuessAction.TransferRight && repairContext.ParentItemId != -1)
						{
							NWLItemFinder parentItemFinder = new NWLItemFinder(repairContext.ParentItemId);
							embeddedObject.Accept(new NWLItemVisitor(parentItemFinder));
							// For a transfer, the parent's flags are copied onto the box's input
							// slot at IndexInParent and the parent's flags are reset, so the
							// modifier ends up on the box input.
							if (parentItemFinder.Item is IBoxTree parentItem && item is IBoxTreeBox6 box)
							{
								if (repairContext.IndexInParent < box.InputItemList.Length)
								{
									IFlags2 flags = new Flags();
									flags.CopyFrom(parentItem.Flags as IFlags2);
									box.SetInputFlag(repairContext.IndexInParent, flags);
									(parentItem.Flags as IFlags2).CopyFrom(new Flags());
								}
							}
						}
					}

					LList<IMessage> messages = new LList<IMessage>(APEnvironment.MessageStorage.GetMessages(NWLSystemInterface.s_formatCheckMessageCategory));
					// Walks backwards so that RemoveAt does not shift entries still to be checked.
					for (int i = messages.Count - 1; i >= 0; --i)
					{
						if (messages[i].ObjectGuid == _objectGuid)
						{
							messages.RemoveAt(i);
						}
					}
					// The category is emptied and only the kept messages are added back, which
					// removes every message for this object.
					APEnvironment.MessageStorage.ClearMessages(NWLSystemInterface.s_formatCheckMessageCategory);
					foreach (IMessage message in messages)
					{
						APEnvironment.MessageStorage.AddMessage(NWLSystemInterface.s_formatCheckMessageCategory, message);
					}
				}

				// Commits the change; setting the reference to null keeps the finally block from
				// calling SetObject a second time with false.
				APEnvironment.ObjectMgr.SetObject(objToModify, true, null);
				objToModify = null;
			}
			catch
			{ }
			finally
			{
				if (objToModify != null)
				{
					try
					{
						APEnvironment.ObjectMgr.SetObject(objToModify, false, null);
					}
					catch
					{ }
				}
			}
		}
	}
}
