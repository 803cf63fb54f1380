using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Guids;

namespace CodeBase.Messages
{
    /// <summary>
    /// Manage compilation messages.
    /// </summary>
    public static class CompilationMessageStore
    {
        /// <summary>
        /// Created lazily on first use and kept for the process lifetime; not guarded against
        /// concurrent first access.
        /// </summary>
        private static IMessageCategory _compilationMessages;

        /// <summary>
        /// Gets a value indicating whether the message list contains any message.
        /// </summary>
        public static bool HasError
        {
            get
            {
                var result = SystemInstances.MessageStorage.GetMessages(CompilationMessages);
                // Treats a null result as empty. Counts messages of any severity, not only errors.
                return result?.Any() == true;
            }
        }

        /// <summary>
        /// Gets the category for compilation messages.
        /// </summary>
        internal static IMessageCategory CompilationMessages
        {
            get
            {
                // The category comes from the component manager by GUID; every operation below
                // uses this single instance, so add, clear and query all see the same list.
                if (_compilationMessages == null)
                {
                    _compilationMessages = ComponentManager.Singleton.CreateInstance<IMessageCategory>(ComponentGuids.CompileMessageCategoryGuid);
                }

                return _compilationMessages;
            }
        }

        /// <summary>
        /// Add a compilation error for specific object and message.
        /// </summary>
        /// <param name="projectHandle">Project handle where the object is located.</param>
        /// <param name="objectGuid">The object the message is related to.</param>
        /// <param name="severity">Message severaty (Error, Warning, Information, ...).</param>
        /// <param name="format">Message format for multiple languages.</param>
        /// <param name="formatArgs">Message arguments.</param>
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public static void AddMessage(int projectHandle, Guid objectGuid, Severity severity, string format, params object[] formatArgs)
        {
            // A null params array (caller passing null explicitly) becomes empty so string.Format
            // still runs; format placeholders with no argument then throw FormatException.
            formatArgs = formatArgs ?? new string[] { };
            // Formatting uses the invariant culture, so numbers and dates in messages do not
            // follow the user's locale.
            string message = string.Format(CultureInfo.InvariantCulture, format, formatArgs);

            AddMessage(new Message(
                projectHandle: projectHandle,
                objectGuid: objectGuid,
                text: message,
                severity: severity,
                isDeniedSave: false));
        }

        /// <summary>
        /// Add a compilation error for specific object and message;
        /// associating the message with a position in the language model.
        /// </summary>
        /// <param name="projectHandle">Project handle where the object is located.</param>
        /// <param name="objectGuid">The object the message is related to.</param>
        /// <param name="severity">Message severaty (Error, Warning, Information, ...).</param>
        /// <param name="format">Message format for multiple languages.</param>
        /// <param name="position">Position to associate the message with.</param>
        /// <param name="formatArgs">Message arguments.</param>
        public static void AddMessageWithDetails(int projectHandle, Guid objectGuid, Severity severity, string format, ISourcePosition position, params object[] formatArgs)
        {
            // Same null handling as AddMessage; the message position is taken from the
            // language-model position instead of defaults.
            formatArgs = formatArgs ?? Array.Empty<string>();
            string message = string.Format(CultureInfo.InvariantCulture, format, formatArgs);
            AddMessage(new Message(
                projectHandle: projectHandle,
                objectGuid: objectGuid,
                text: message,
                severity: severity,
                isDeniedSave: false,
                position: position));
        }

        /// <summary>
        /// Add a new compilation message.
        /// </summary>
        /// <param name="message">A compile message.</param>
        public static void AddMessage(IMessage message)
        {
            SystemInstances.MessageStorage.AddMessage(CompilationMessages, message);
        }

        /// <summary>
        /// Convenience method for adding a range of compilation messages at once.
        /// </summary>
        /// <param name="messages">Messages to add.</param>
        public static void AddMessages(IEnumerable<IMessage> messages)
        {
            // Messages are added one by one; an exception part way leaves the earlier ones stored.
            // A null sequence throws.
            foreach (var message in messages)
            {
                AddMessage(message);
            }
        }

        /// <summary>
        /// Clears the current list of compilation messages.
        /// </summary>
        public static void ClearMessages()
        {
            SystemInstances.MessageStorage.ClearMessages(CompilationMessages);
        }

        /// <summary>
        /// Gets a list contaning current compilation messages.
        /// </summary>
        /// <returns>Current list of compilation messages.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1616:ElementReturnValueDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        public static IMessage[] GetMessages()
        {
            return SystemInstances.MessageStorage.GetMessages(CompilationMessages);
        }
    }

    /// <summary>
    /// Represents a compilation message.
    /// </summary>
    public class Message : IMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        /// <param name="projectHandle">Project handle where the object is located.</param>
        /// <param name="objectGuid">The object the message is related to.</param>
        /// <param name="text">Message text.</param>
        /// <param name="severity">Message severaty (Error, Warning, Information, ...).</param>
        /// <param name="isDeniedSave">If the compilation can continue after this error.</param>
        /// <param name="position">Location of the message in the source (in character coordinates).</param>
        /// <param name="positionOffset">Offset of the error.</param>
        /// <param name="length">Length in characters.</param>
        public Message(
            int projectHandle,
            Guid objectGuid,
            string text,
            Severity severity,
            bool isDeniedSave = false,
            long position = -1L,
            short positionOffset = 0,
            short length = 0)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Text = text;
            Severity = severity;
            IsDeniedSave = isDeniedSave;
            // Position -1 with zero offset and length is the default for a message not tied to a
            // source location.
            Position = position;
            PositionOffset = positionOffset;
            Length = length;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Message"/> class.
        /// </summary>
        /// <param name="projectHandle">Project handle where the object is located.</param>
        /// <param name="objectGuid">The object the message is related to.</param>
        /// <param name="text">Message text.</param>
        /// <param name="severity">Message severaty (Error, Warning, Information, ...).</param>
        /// <param name="isDeniedSave">If the compilation can continue after this error.</param>
        /// <param name="position">Location in for language model.</param>
        public Message(int projectHandle, Guid objectGuid, string text, Severity severity, bool isDeniedSave, ISourcePosition position)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
            Text = text;
            Severity = severity;
            IsDeniedSave = isDeniedSave;
            // position must not be null; its three fields are copied at construction, so later
            // changes to it are not seen.
            Position = position.Position;
            PositionOffset = position.PositionOffset;
            Length = position.Length;
        }

        /// <inheritdoc />
        public int ProjectHandle { get; private set; }

        /// <inheritdoc />
        public Guid ObjectGuid { get; private set; }

        /// <inheritdoc />
        public string Text { get; private set; }

        /// <inheritdoc />
        public short Length { get; private set; }

        /// <inheritdoc />
        public long Position { get; private set; }

        /// <inheritdoc />
        public short PositionOffset { get; private set; }

        /// <inheritdoc />
        public Severity Severity { get; private set; }

        /// <inheritdoc />
        public bool IsDeniedSave { get; private set; }
    }
}
