/*
 * Keeps the editor's list of message indications in step with the global message storage and with
 * edits to the editor text. Initialize loads the messages already stored, then hooks storage
 * events, text-insert and text-remove events and the tick of one timer shared by all instances.
 * The event handlers only change the list and set flags. The timer tick later repaints the text
 * area and saves the object's editors, and the save pass is skipped once a save has taken longer
 * than the time limit. GetMessageIndications and GetMessageIndication answer lookups by line or by
 * offset, and both return nothing while inline monitoring is active or the pre-compile check
 * option is off.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Contains all necessary logic to attach, find etc. message indications for a specific IEC text editor.
    /// </summary>
    public class MessageIndicationController
    {
        #region Fields
        /// <summary>
        /// Set when the list changes; the next timer tick clears it and repaints the text area
        /// once, so a burst of messages causes a single repaint.
        /// </summary>
        private bool _requiresInvalidation;
        private bool _requiresUpdateLanguageModel = false;
        /// <summary>
        /// Once set, timer ticks stop saving the editors; only ForceUpdate and ResetTimeout clear
        /// it again.
        /// </summary>
        private bool _updateLanguageModelTakesTooLong = false;
        /// <summary>
        /// While true, OnTimerTick returns at once. That includes calls from ForceUpdate, so
        /// pending repaints and saves wait until it is false again.
        /// </summary>
        private bool _skipTimer = false;
        /// <summary>
        /// One timer for every instance: each initialized controller adds its own OnTimerTick to
        /// the same Tick event, so one tick runs all of them.
        /// </summary>
        static System.Windows.Forms.Timer s_timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// current time limit in ticks for saving the editors
        /// ( default : for none object classes = 500000; for object classes = 2000000;)
        /// </summary>
        private long _timeOut;

        /// <summary>Message category "message storage"</summary>
        public static readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
        /// <summary>Message category "PreCompile"</summary>
        public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
        /// <summary>Message category "static analysis"</summary>
        public static readonly Guid GUID_STATICANALYSISMESSAGECATEGORY = new Guid("{220493A1-F49B-4416-9A3F-A545DB707CBE}");
        #endregion

        #region Properties
        /// <summary>
        /// Gets the text editor on whom this controller works on.
        /// </summary>
        public IECTextEditor TextEditor { get; private set; }

        /// <summary>
        /// Gets all message indications for the associated IEC text editor.
        /// </summary>
        public List<MessageIndication> MessageIndications { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The interval is in milliseconds, so pending repaints and saves are handled at most once
        /// per second.
        /// </summary>
        static MessageIndicationController()
        {
            s_timer.Interval = 1000;
        }

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="textEditor">the actual text editor this instance is responsible for.</param>
        public MessageIndicationController(IECTextEditor textEditor)
        {
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }

            TextEditor = textEditor;
            MessageIndications = new List<MessageIndication>();

            // Starting the shared timer again when it already runs has no effect, so each editor
            // with pre-compile errors shown may call this.
            if (TextEditor.ShowPrecompileErrors)
                MessageIndicationController.s_timer.Start();
        }
        #endregion

        #region Initialization/Uninitialization
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // Uninitialize checks the same flag, so it must have the same value then; otherwise
            // handlers stay attached or none are removed.
            if (TextEditor.ShowPrecompileErrors)
            {
                // _timeOut is measured in DateTime ticks of 100 ns, so 500000 is 50 ms and 2000000
                // is 200 ms of save time before saving stops.
                if (TextEditor.ObjectGuid == Guid.Empty)
                {
                    _timeOut = 500000;
                }
                else
                {
                    try
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(TextEditor.ProjectHandle, TextEditor.ObjectGuid);
                        // Objects whose type implements ILanguageModelProviderWithDependencies get
                        // the longer 200 ms limit. A failed stub lookup falls back to 50 ms.
                        if (typeof(ILanguageModelProviderWithDependencies).IsAssignableFrom(stub.ObjectType))
                        {
                            _timeOut = 2000000;
                        }
                        else
                        {
                            _timeOut = 500000;
                        }
                    }
                    catch (Exception)
                    {
                        _timeOut = 500000;
                    }
                }

                // Messages already stored are replayed through the same handler before
                // subscribing, so the list also holds messages that were added before this editor
                // opened.
                foreach (IMessageCategory category in APEnvironment.MessageStorage.Categories)
                {
                    foreach (IMessage msg in APEnvironment.MessageStorage.GetMessages(category))
                    {
                        OnMessageAdded(category, msg);
                    }
                }
                APEnvironment.MessageStorage.MessageAdded += new MessageEventHandler(OnMessageAdded);
                APEnvironment.MessageStorage.MessagesCleared += new MessageCategoryEventHandler(OnMessagesCleared);
                APEnvironment.MessageStorage.MessagesRemoved += OnMessagesRemoved;

                TextEditor.SynEdControl.ContentInserted += new ContentInsertedEventHandler(OnSynEdControlContentInserted);
                TextEditor.SynEdControl.ContentRemoved += new ContentRemovedEventHandler(OnSynEdControlContentRemoved);
                MessageIndicationController.s_timer.Tick += new EventHandler(OnTimerTick);
            }
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        public void Uninitialize()
        {
            if (TextEditor.ShowPrecompileErrors)
            {
                APEnvironment.MessageStorage.MessageAdded -= new MessageEventHandler(OnMessageAdded);
                APEnvironment.MessageStorage.MessagesCleared -= new MessageCategoryEventHandler(OnMessagesCleared);
                APEnvironment.MessageStorage.MessagesRemoved -= OnMessagesRemoved;

                TextEditor.SynEdControl.ContentInserted -= new ContentInsertedEventHandler(OnSynEdControlContentInserted);
                TextEditor.SynEdControl.ContentRemoved -= new ContentRemovedEventHandler(OnSynEdControlContentRemoved);
                if (MessageIndicationController.s_timer != null)
                    MessageIndicationController.s_timer.Tick -= new EventHandler(OnTimerTick);
            }
        }
        #endregion

        #region Supply 

        /// <summary>
        /// Gets the message indication attached on the physical line number <paramref name="physicalLine"/>
        /// filtered via the predicate <paramref name="predicate"/>.
        /// </summary>
        /// <param name="physicalLine">the physical line number</param>
        /// <param name="predicate">the predicate to filter the output</param>
        /// <returns>a list of message indications</returns>
        public IEnumerable<MessageIndication> GetMessageIndications(int physicalLine, Predicate<MessageIndication> predicate)
        {
            // Returning early leaves the list untouched: the indications are hidden only for this
            // query and come back when monitoring ends or the option is turned on.
            if (TextEditor.InlineMonitoring != null)
                yield break;
            if (!Enabled)
                yield break;

            // Any exception from fetching the document counts the same as no document, and then
            // nothing is yielded.
            TextDocument.ITextDocument doc = null;
            try
            {
                doc = TextEditor.GetTextDocument(false);
            }
            catch
            { }

            if (doc == null)
                yield break;

            foreach (MessageIndication indication in MessageIndications)
            {
                // Indications with a negative length or an offset outside the document are
                // skipped, because FindLineByOffset could not map them to a line.
                if (indication.Length >= 0 && predicate(indication) && indication.Offset >= 0 && indication.Offset < doc.Length)
                {
                    int firstLine;
                    int lastLine;
                    try
                    {
                        firstLine = doc.FindLineByOffset(indication.Offset);
                        // The end offset Offset + Length counts as part of the range, so a
                        // zero-length indication still covers the line of its offset.
                        lastLine = doc.FindLineByOffset(indication.Offset + indication.Length);
                    }
                    catch
                    {
                        continue;
                    }

                    if (firstLine <= physicalLine && physicalLine <= lastLine)
                    {
                        yield return indication;
                    }
                }
            }
        }


        bool Enabled
        {
            get
            {
                return SmartCodingOptionsHelper.EnablePreCompileCheck;
            }
        }

        /// <summary>
        /// Gets the indication for a text position.
        /// </summary>
        /// <param name="offset">current offset</param>
        /// <returns>the corresponding message indication, null if none message indication matches to the current offset</returns>
        public MessageIndication GetMessageIndication(int offset)
        {
            if (TextEditor.InlineMonitoring != null)
                return null;
            if (!Enabled)
                return null;

            // Indications are tried in ascending Severity order, so if several overlap the offset,
            // the one with the lowest Severity value wins.
            foreach (MessageIndication indication in MessageIndications.OrderBy(p => p.Severity))
            {
                // Both ends are inclusive: offset 10 with length 5 matches every offset from 10 to
                // 15.
                if (indication.Offset <= offset && offset <= indication.Offset + indication.Length)
                    return indication;
            }
            return null;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// When a new message has been added...
        /// </summary>
        /// <param name="category"></param>
        /// <param name="message"></param>
        private void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            // Create may return null, and then the message adds nothing and no repaint is
            // scheduled.
            MessageIndication indication = MessageIndication.Create(message, category,TextEditor);
            if (indication != null)
            {
                MessageIndications.Add(indication);
                _requiresInvalidation = true;
                EnableDisableTimer(false);
            }
        }

        private void OnMessagesRemoved(object sender, MessagesRemovedEventArgs args)
        {
            // Only the pre-compile, compile and static-analysis categories are handled; removals
            // in any other category leave the list unchanged.
            Guid categoryGuid = TypeGuidAttribute.FromObject(args.Category).Guid;
            if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
            {
                // Pre-compile indications are removed whatever their category GUID. Compile and
                // static-analysis removals also have to match the category, so one of these two
                // categories cannot remove the other's indications.
                MessageIndications.RemoveAll(mi => mi.Precompile && args.Match(mi.Message));
                _requiresInvalidation = true;
                EnableDisableTimer(false);
            }
            else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY || categoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)
            {
                MessageIndications.RemoveAll(mi => !mi.Precompile && args.Match(mi.Message) && mi.CategoryGuid == categoryGuid);
                _requiresInvalidation = true;
                EnableDisableTimer(false);
            }
        }

        private void OnMessagesCleared(IMessageCategory category)
        {
            Guid categoryGuid = TypeGuidAttribute.FromObject(category).Guid;
            if (categoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
            {
                // Clearing works like removal, just without matching single messages.
                MessageIndications.RemoveAll(mi => mi.Precompile);
                _requiresInvalidation = true;
                EnableDisableTimer(false);
            }
            else if (categoryGuid == GUID_COMPILEMESSAGECATEGORY || categoryGuid == GUID_STATICANALYSISMESSAGECATEGORY)
            {
                MessageIndications.RemoveAll(mi => !mi.Precompile && mi.CategoryGuid == categoryGuid);
                _requiresInvalidation = true;
                EnableDisableTimer(false);
            }
        }

        private void OnSynEdControlContentInserted(object sender, ContentChangedEventArgs e)
        {
            // Any text change drops all indications that are not pre-compile. Only pre-compile
            // indications are moved along with the text.
            MessageIndications.RemoveAll(p => !p.Precompile);
            foreach (MessageIndication indication in MessageIndications)
            {
                indication.HandleTextInserted(e.Offset, e.Length, TextEditor);
            }

            _requiresUpdateLanguageModel = true;
            EnableDisableTimer(false);
        }

        private void OnSynEdControlContentRemoved(object sender, ContentChangedEventArgs e)
        {
            MessageIndications.RemoveAll(p => !p.Precompile);
            foreach (MessageIndication indication in MessageIndications)
            {
                // An indication that lies wholly inside the removed range is not passed to
                // HandleTextRemoved and keeps its old offset and length.
                if (indication.Offset < e.Offset || indication.Offset + indication.Length > e.Offset + e.Length)
                {
                    indication.HandleTextRemoved(e.Offset, e.Length, TextEditor);
                }
            }

            _requiresUpdateLanguageModel = true;
            EnableDisableTimer(false);
        }

        /// <summary>
        /// Clears the too-long flag and runs one tick at once, so the editors are saved even after
        /// a slow save, unless _skipTimer is set.
        /// </summary>
        internal void ForceUpdate()
        {
            _requiresUpdateLanguageModel = true;
            _updateLanguageModelTakesTooLong = false;
            this.OnTimerTick(null, null);
        }

        internal void ResetTimeout()
        {
            _updateLanguageModelTakesTooLong = false;
        }

        internal void EnableDisableTimer(bool skipTimer)
        {
            _skipTimer = skipTimer;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            if (_skipTimer)
                return;
            
            // Repainting comes before saving, so new indications appear even when saving is
            // skipped.
            if (_requiresInvalidation)
            {
                _requiresInvalidation = false;
                if (TextEditor.SynEdControl != null && TextEditor.SynEdControl.TextArea != null)
                {
                    TextEditor.SynEdControl.TextArea.Invalidate();
                }
            }

            if (_requiresUpdateLanguageModel)
            {
                _requiresUpdateLanguageModel = false;

                // The update flag is cleared even when saving is skipped, so edits made while
                // saving is off do not cause a save once the flag is reset; only a later edit or
                // ForceUpdate does.
                if (!_updateLanguageModelTakesTooLong)
                {
                    long iStart = System.DateTime.Now.Ticks;
                    foreach (Core.Objects.IEditor editor in APEnvironment.Engine.EditorManager.GetEditors(TextEditor.ProjectHandle, TextEditor.ObjectGuid))
                    {
                        APEnvironment.Engine.EditorManager.SaveEditor(editor, true);
                    }

                    // Only the most recent save pass is timed: a pass over the limit turns saving
                    // off until ResetTimeout or ForceUpdate turns it on again.
                    if ((System.DateTime.Now.Ticks - iStart) > _timeOut)
                    {
                        _updateLanguageModelTakesTooLong = true;
                    }
                }
            }
        }
        #endregion
    }
}
