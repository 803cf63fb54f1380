/*
 * Keeps a cache of the warning, error and exception messages in APEnvironment.MessageStorage,
 * keyed by project handle and object GUID, so a navigator view can mark objects that have such
 * messages. The constructor subscribes to the storage's added, cleared and removed events and to
 * ObjectMgr.ObjectModified, and Dispose detaches them again. Each message handler updates the
 * _messages dictionary and then raises ObjectChanged for the object and for every ancestor in the
 * project structure, so those nodes can be redrawn. The public queries answer only while
 * SmartCodingOptionsHelper.EnablePreCompileCheck is on, but messages are cached whether or not it
 * is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// Dispose must be called to detach the handlers; until then the message storage and object
    /// manager keep references to this instance through their event lists.
    /// </summary>
    public class MessageIndicatorService : IDisposable
    {
        /// <summary>
        /// Represents an associated message.
        /// </summary>
        private class AssociatedMessage : IAssociatedMessage
        {
            //
            // Summary:
            //     Gets the messages category guid.
            //
            // Returns:
            //     The messages category guid.
            public Guid CategoryGuid { get; private set; }
            //
            // Summary:
            //     Gets the message.
            //
            // Returns:
            //     The message.
            public IMessage Message { get; private set; }

            /// <summary>
            /// Creates an instance of this class.
            /// </summary>
            /// <param name="categoryGuid">The category GUID.</param>
            /// <param name="message">The message.</param>
            public AssociatedMessage(Guid categoryGuid, IMessage message)
            {
                CategoryGuid = categoryGuid;
                Message = message;
            }
        }

        /// <summary>
        /// Raises the <see cref="ObjectChanged"/> event.
        /// </summary>
        /// <param name="e">An ObjectChangedEventArgs that contains the event data.</param>
        protected virtual void OnObjectChanged(MessageIndicatorServiceObjectChangedEventArgs e)
        {
            // The delegate is copied to a local before the null check, so a handler that
            // unsubscribes between the check and the call cannot cause a NullReferenceException.
            EventHandler<MessageIndicatorServiceObjectChangedEventArgs> eh = this.ObjectChanged;
            if (eh != null)
            {
                eh(this, e);
            }
        }


        /// <summary>
        /// Dictionary key with value equality on handle and GUID, so that the new instance each
        /// handler builds finds the same entry; with reference equality every lookup would miss.
        /// </summary>
        private class ObjectId
        {
            /// <summary>
            /// Gets the project handle.
            /// </summary>
            public int ProjectHandle { get; private set; }

            /// <summary>
            /// Gets the object GUID.
            /// </summary>
            public Guid ObjectGuid { get; private set; }

            /// <summary>
            /// Creates an instance of this class.
            /// </summary>
            /// <param name="nProjectHandle">Handle of the associated project.</param>
            /// <param name="objectGuid">GUID of object contained within the associated project.</param>
            public ObjectId(int nProjectHandle, Guid objectGuid)
            {
                ProjectHandle = nProjectHandle;
                ObjectGuid = objectGuid;
            }

            /// <summary>
            /// Determines if this instance is equal to another object.
            /// </summary>
            /// <param name="obj">The object to compare with.</param>
            public override bool Equals(object obj)
            {
                // True only for another ObjectId with the same handle and the same GUID; null or
                // any other type gives false.
                return
                    obj != null &&
                    obj is ObjectId &&
                    ((ObjectId)obj).ProjectHandle == ProjectHandle &&
                    ((ObjectId)obj).ObjectGuid == ObjectGuid;
            }

            /// <summary>
            /// Creates a hash code for this instance.
            /// </summary>
            public override int GetHashCode()
            {
                // XOR of both hashes, so equal keys always get equal hash codes, as Dictionary
                // requires.
                return ObjectGuid.GetHashCode() ^ ProjectHandle.GetHashCode();
            }
        }


        /// <summary>
        /// Lists are created on the first added message for an object. OnMessagesCleared and
        /// OnObjectMgrObjectModified can leave a list empty but keep its entry, while
        /// OnMessagesRemoved removes entries whose list becomes empty.
        /// </summary>
        Dictionary<ObjectId, List<IAssociatedMessage>> _messages = new Dictionary<ObjectId, List<IAssociatedMessage>>();

        Dictionary<Guid, int> _parents = new Dictionary<Guid, int>();


        /// <summary>
        /// These two categories drive the priority in GetReferenceSubMessage; messages of any other
        /// category are cached but come back only through GetAssociatedMessages.
        /// </summary>
        private readonly Guid GUID_COMPILEMESSAGECATEGORY = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");
        private readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");

		/// <summary>
		/// True means the message is dropped: only Warning, Error and Exception are cached, and any
		/// other severity is discarded.
		/// </summary>
		private readonly Predicate<IMessage> _declineMessagePredicate = p => p.Severity != Severity.Error
		                                                                     && p.Severity != Severity.Exception
		                                                                     && p.Severity != Severity.Warning;

        public MessageIndicatorService()
        {
            APEnvironment.MessageStorage.MessageAdded += new MessageEventHandler(OnMessageAdded);
            APEnvironment.MessageStorage.MessagesCleared += new MessageCategoryEventHandler(OnMessagesCleared);
            APEnvironment.MessageStorage.MessagesRemoved += new EventHandler<MessagesRemovedEventArgs>(OnMessagesRemoved);

            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectMgrObjectModified);
        }

        /// <summary>
        /// Only compile-category messages of the saved object are removed; precompile messages
        /// stay, the entry stays even when emptied, and no ObjectChanged is raised here.
        /// </summary>
        private void OnObjectMgrObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            // Objekt wurde neu gespeichert, auch die Compile-Messages sind damit ungültig.

            var objectId = new ObjectId(e.ProjectHandle, e.ObjectGuid);
            List<IAssociatedMessage> messages = null;
            if ( _messages.TryGetValue(objectId, out messages)
                 && messages != null)
            {
                messages.RemoveAll(p => p.CategoryGuid == GUID_COMPILEMESSAGECATEGORY);
            }
        }
        
        private bool Enabled
        {
            get { return SmartCodingOptionsHelper.EnablePreCompileCheck; }
        }

        /// <summary>
        /// Returns the stored list itself, so later handler changes show in it, or null when the
        /// object has no entry; callers must handle both null and empty.
        /// </summary>
        public IEnumerable<IAssociatedMessage> GetAssociatedMessages(int projectHandle, Guid objectGuid)
        {
            if (!Enabled)
            {
                // A new empty list rather than null when the check is switched off.
                return new List<IAssociatedMessage>();
            }
            
            List<IAssociatedMessage> msgs;
            _messages.TryGetValue(new ObjectId(projectHandle, objectGuid), out msgs);
            return msgs;
        }

        /// <summary>
        /// Returns one message that stands for the nodes that psNode.GetNodes returns. A child's
        /// errors are checked in order of precompile error, then compile error, and the first child
        /// that has either decides the result. Example: child 1 has a compile error and child 2 has
        /// a precompile error, so child 1's compile error is returned, because the loop stops at
        /// the first child with an error. If no child has an error, the last child that has a
        /// warning decides the result, or null is returned.
        /// </summary>
        public IAssociatedMessage GetReferenceSubMessage(int projectHandle, Guid objectGuid)
        {
            if (!Enabled)
            {
                return null;
            }

            // Prüfen ob es in den Kindstrees einen Fehler gibt!!
            IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
            IPSNode psNode = ps.FindNode(objectGuid, true);
            IAssociatedMessage msg = null;
            if (psNode != null)
            {
                foreach (IPSNode child in psNode.GetNodes())
                {
                    List<IAssociatedMessage> msgs;
                    if (_messages.TryGetValue(new ObjectId(projectHandle, child.ObjectGuid), out msgs)
                        && msgs != null)
                    {
                        // Priorisieren:
                        // 1. Precompile-Error
                        IAssociatedMessage error = msgs.FirstOrDefault(p => IsPrecompileError(p));
                        if (error != null)
                        {
                            return error;
                        }
                        // 2. Compile-Error
                        error = msgs.FirstOrDefault(p => IsCompileError(p));
                        if (error != null)
                        {
                            return error;
                        }
                        // 3. Compile-Warning; a warning of an earlier child stays when this child has none
                        msg = msgs.FirstOrDefault(p => IsCompileOrPrecompileWarning(p)) ?? msg;
                    }
                }
                // Warning or null, because every child was looked at and none had an error.
                return msg;
            }
            return msg;
        }

        /// <summary>
        /// Severity Warning in either the compile or the precompile category; Error and Exception
        /// are not counted here.
        /// </summary>
        private bool IsCompileOrPrecompileWarning(IAssociatedMessage message)
        {
            return (message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY
                   || message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY)
                   && message.Message.Severity == Severity.Warning;
        }

        /// <summary>
        /// Error or Exception severity in the compile category only.
        /// </summary>
        private bool IsCompileError(IAssociatedMessage message)
        {
            return message.CategoryGuid == GUID_COMPILEMESSAGECATEGORY
                   && (message.Message.Severity == Severity.Error || message.Message.Severity == Severity.Exception);
        }

        /// <summary>
        /// Error or Exception severity in the precompile category only.
        /// </summary>
        private bool IsPrecompileError(IAssociatedMessage message)
        {
            return message.CategoryGuid == GUID_PRECOMPILEMESSAGECATEGORY
                   && (message.Message.Severity == Severity.Error || message.Message.Severity == Severity.Exception);
        }

        /// <summary>
        /// Gets called when the manager has changed information about an object.
        /// </summary>
        public event EventHandler<MessageIndicatorServiceObjectChangedEventArgs> ObjectChanged;

        /// <summary>
        /// Lazy iterator that yields the parent GUIDs from the nearest parent up to the root. It
        /// yields nothing when the project does not exist or the node is not found. The ObjectMgr
        /// calls run only while a caller enumerates it.
        /// </summary>
        IEnumerable<Guid> GetParentObjectGuids(int projectHandle, Guid objectGuid)
        {
            if (APEnvironment.ObjectMgr.ExistsProject(projectHandle))
            {
                IProjectStructure ps = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);
                IPSNode psNode = ps.FindNode(objectGuid, true);
                while (psNode != null && psNode.ParentNode != null)
                {
                    yield return psNode.ParentNode.ObjectGuid;
                    psNode = psNode.ParentNode;
                }
            }
        }

        void InvokeToParents(int projectHandle, Guid objectGuid)
        {
            try
            {
                // Because of deferred execution, the project lookups run inside the foreach, which
                // is why the try block must wrap the loop. Events already raised for nearer
                // parents stay raised when an InvalidObjectGuidException ends the walk.
                var parentGuids = GetParentObjectGuids(projectHandle, objectGuid);
                foreach (var parentGuid in parentGuids)
                {
                    OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(projectHandle, parentGuid));
                }
            }
            catch (InvalidObjectGuidException)
            {
                // nothing to do
            }
        }

        private void OnMessageAdded(IMessageCategory category, IMessage message)
        {
            // A negative handle is replaced by the primary project's handle; if there is no
            // primary project the message is stored under the negative handle.
            int nHandle = message.ProjectHandle;
            if (nHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
			// The severity filter runs after the handle is resolved; the resolved handle is only
			// used for messages that are kept.
			if (_declineMessagePredicate(message))
	        {
		        return;
	        }
            var objectId = new ObjectId(nHandle, message.ObjectGuid);
            List<IAssociatedMessage> messages;
            _messages.TryGetValue(objectId, out messages);
            if (messages == null)
            {
                messages = new List<IAssociatedMessage>();
                _messages[objectId] = messages;
            }

            // The category's GUID comes from the TypeGuidAttribute on the category object, so it
            // can be compared with the two category fields.
            Guid messageCategoryGuid = TypeGuidAttribute.FromObject(category).Guid;
            messages.Add(new AssociatedMessage(messageCategoryGuid, message));
            
            // Die Navi-Control muss invalidiert werden.
            InvokeToParents(nHandle, message.ObjectGuid);
            // Here the parents are notified before the object itself; the cleared and removed
            // handlers notify the object first.
            OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(nHandle, message.ObjectGuid));
        }

        private void OnMessagesCleared(IMessageCategory category)
        {
            var messageCategoryGuid = TypeGuidAttribute.FromObject(category).Guid;
            // Only the list values change inside this loop, which the enumeration permits;
            // removing a dictionary entry here would make the enumerator throw.
            foreach (var objectId in _messages)
            {
                var bInvalidated = false;
                // Iterating backwards keeps RemoveAt from shifting items that have not been
                // checked yet.
                for (int i = objectId.Value.Count - 1; i >= 0; i--)
                {
                    if (objectId.Value[i].CategoryGuid == messageCategoryGuid)
                    {
                        bInvalidated = true;
                        objectId.Value.RemoveAt(i);
                    }
                }
                if (bInvalidated)
                {
                    OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(objectId.Key.ProjectHandle, objectId.Key.ObjectGuid));
                    InvokeToParents(objectId.Key.ProjectHandle, objectId.Key.ObjectGuid);
                }
            }
        }

        private void OnMessagesRemoved(object owner, MessagesRemovedEventArgs args)
        {
            // Used as a set of object GUIDs, so an object with several removed messages gets a
            // single update.
            var changes = new Dictionary<Guid, Guid>();
            foreach (var msg in args.Messages)
            {
                changes[msg.ObjectGuid] = msg.ObjectGuid;
            }

            foreach (var guid in changes.Keys.ToArray())
            {
                // The handle is always that of the primary project, or -1 if there is none; the
                // removed messages' own project handles are not used.
                var projectHandle = -1;
                if (projectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                var objectId = new ObjectId(projectHandle, guid);
                var messageCategoryGuid = TypeGuidAttribute.FromObject(args.Category).Guid;
                List<IAssociatedMessage> messages;
                if (_messages.TryGetValue(objectId, out messages))
                {
                    if (messages != null && messages.Any())
                    {
                        // Every cached message of the removed category is dropped for this object,
                        // not only the ones listed in args.Messages.
                        messages.RemoveAll(am => am.CategoryGuid == messageCategoryGuid);
                    }
                    if (messages != null && !messages.Any())
                    {
                        _messages.Remove(objectId);
                    }
                    // Raised whenever the object had an entry, even if no message matched the
                    // category.
                    OnObjectChanged(new MessageIndicatorServiceObjectChangedEventArgs(projectHandle, guid));
                    InvokeToParents(projectHandle, guid);
                }
            }
        }

        /// <summary>
        /// C# delegate equality compares target and method, so each new delegate removes the
        /// subscription made in the constructor.
        /// </summary>
        public void Dispose()
        {
            APEnvironment.MessageStorage.MessageAdded -= new MessageEventHandler(OnMessageAdded);
            APEnvironment.MessageStorage.MessagesCleared -= new MessageCategoryEventHandler(OnMessagesCleared);
            APEnvironment.MessageStorage.MessagesRemoved -= new EventHandler<MessagesRemovedEventArgs>(OnMessagesRemoved);
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectMgrObjectModified);
        }
    }


    /// <summary>
    /// Identifies one navigator node, by project handle and object GUID, whose message indicator
    /// may have changed.
    /// </summary>
    public class MessageIndicatorServiceObjectChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Gets the handle of the corresponding project.
        /// </summary>
        public int ProjectHandle { get; private set; }

        /// <summary>
        /// Gets the guid of the changed object.
        /// </summary>
        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        public MessageIndicatorServiceObjectChangedEventArgs(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }
    }


}
