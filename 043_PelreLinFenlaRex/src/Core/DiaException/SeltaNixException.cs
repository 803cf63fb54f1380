/*
 * Builds an exception that carries a root cause and recommended actions alongside the usual
 * message. Its Message property appends each of those parts after the base message, separated by a
 * blank line, and skips any part that is null or empty. LogMessage is set only by the constructor
 * that also takes an inner exception.
 */
using System;
using System.Text;

namespace PelreLin.FenlaRex.Core.DiaException
{
    [Serializable]
    public class SeltaNixException : Exception, IDiaException
    {
        /// <summary>
        /// No message is passed to the base, so base.Message falls back to the runtime's default
        /// text, and LogMessage stays null.
        /// </summary>
        public SeltaNixException(string rootCause, string actions)
        {
            this.RootCause = rootCause;
            this.RecommendActions = actions;
        }

        public SeltaNixException(string rootCause, string actions, string message)
            : base(message)
        {
            this.RootCause = rootCause;
            this.RecommendActions = actions;
        }

        public SeltaNixException(
            string rootCause,
            string actions,
            string message,
            string logMessage,
            Exception innerException)
            : base(message, innerException)
        {
            this.RootCause = rootCause;
            this.RecommendActions = actions;
            // This is the only place LogMessage is assigned, so the other two constructors leave
            // it null.
            this.LogMessage = logMessage;
        }

        public string RootCause
        {
            get;
            private set;
        }

        public string RecommendActions
        {
            get;
            private set;
        }

        public string LogMessage
        {
            get;
            private set;
        }

        public override string Message
        {
            get
            {
                bool hasRootCause = !string.IsNullOrEmpty(this.RootCause);
                bool hasActions = !string.IsNullOrEmpty(RecommendActions);

                StringBuilder messageBuilder = new StringBuilder(base.Message);

                // For example, base message "Save failed" with RootCause "Disk full" and empty
                // actions yields "Save failed\r\n\r\nDisk full".
                if (hasRootCause)
                {
                    messageBuilder.Append("\r\n");
                    messageBuilder.Append("\r\n");
                    messageBuilder.Append(this.RootCause);
                }

                if (hasActions)
                {
                    messageBuilder.Append("\r\n");
                    messageBuilder.Append("\r\n");
                    messageBuilder.Append(this.RecommendActions);
                }

                return messageBuilder.ToString();
            }
        }

        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
