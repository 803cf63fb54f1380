/*
 * Lets registered details handlers swap individual messages for replacements in two message
 * categories. Once all system instances exist, it subscribes to the compile event and the
 * library-loading event. Each event reads the whole category and asks the factory for the details
 * handlers of every message. If at least one message was replaced, it clears the category and adds
 * the full list back in its original order. If nothing was replaced, the storage is left
 * untouched.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface.MessageDetailsHandlers;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;

namespace PelreLin.FenlaRex.Core.MessageDetailsHandlers
{
    [SystemInterface("PelreLin.FenlaRex.Core.MessageDetailsHandlers.DiaMessageListener"), TypeGuid("{A3FA24FF-305B-450C-817C-8ADD1F4055E0}")]
    public class DiaMessageListener : ISystemInstanceRequiresInitialization
    {
        private MessageDetailsHandlerFactory _factory;
        /// <summary>
        /// Created on first use and reused for every later event.
        /// </summary>
        protected virtual MessageDetailsHandlerFactory Factory
        {
            get
            {
                return this._factory ?? (this._factory = new MessageDetailsHandlerFactory());
            }
        }

        protected virtual IMessageStorage MsgStorage
        {
            get
            {
                return APEnvironment.MsgStorage;
            }
        }

        /// <summary>
        /// Virtual so derived classes can supply another category; the library-loading handler does
        /// not use it and takes its category from APEnvironment directly.
        /// </summary>
        protected virtual IMessageCategory MsgCategory
        {
            get
            {
                return APEnvironment.MsgCategory;
            }
        }

        public void OnAllSystemInstancesAvailable()
        {
            // update the messages' detail text after compiling and after the libraries are loaded
            APEnvironment.LanguageModelMgr.AfterCompile += this.OnAfterCompile;
            APEnvironment.LibraryLoader.AfterLoadingAllLibraries += this.OnAfterLoadingAllLibraries;
        }

        private void OnAfterLoadingAllLibraries(object sender, LoadLibrariesEventArgs e)
        {
            List<IMessage> newMsgs;
            if (this.TryGetNewMessages(APEnvironment.LibManObjectMessageCategory, out newMsgs))
            {
                this.ReplaceCurrentMsgs(APEnvironment.LibManObjectMessageCategory, newMsgs);
            }
        }

        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            List<IMessage> newMsgs;
            if (this.TryGetNewMessages(this.MsgCategory, out newMsgs))
            {
                this.ReplaceCurrentMsgs(this.MsgCategory, newMsgs);
            }
        }

        private bool TryGetNewMessages(IMessageCategory msgCategory, out List<IMessage> newMsgs)
        {
            // Get all messages
            bool anythingChanged = false;
            newMsgs = new List<IMessage>();

            IMessage[] messages = this.MsgStorage.GetMessages(msgCategory);
            foreach (var message in messages)
            {
                IMessage newMsg = message;
                // The first handler that reports a replacement supplies the new message. Messages
                // no handler replaces are kept as they are, so the list holds one entry per
                // original message in the same order.
                foreach (var handler in this.Factory.GetMessageDetailsHandlers<IDiaMessageDetailsHandler>(message))
                {
                    IMessage3 newMsg3;
                    if (handler.TryReplaceMessageWithHandler(message, out newMsg3))
                    {
                        newMsg = newMsg3;
                        anythingChanged = true;
                        break; // the first is used (zero or one is supported)
                    }
                }
                newMsgs.Add(newMsg);
            }
            return anythingChanged;
        }

        private void ReplaceCurrentMsgs(IMessageCategory msgCategory, List<IMessage> newMsgs)
        {
            // Clearing first and then re-adding every entry, replaced or not, keeps the category's
            // previous order with only the replaced messages swapped.
            this.MsgStorage.ClearMessages(msgCategory);
            foreach (var newMsg in newMsgs)
            {
                this.MsgStorage.AddMessage(msgCategory, newMsg);
            }
        }
    }
}
