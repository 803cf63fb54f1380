// Stand-in of the host (IDE core) type BeforeCompileEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Raised before an application is compiled: the handlers may add messages, which the compile reports with its own.</summary>
    public class BeforeCompileEventArgs : CompileEventArgs
    {
        readonly List<IMessage> _messages = new List<IMessage>();

        public BeforeCompileEventArgs(Guid applicationGuid)
            : base(applicationGuid)
        {
        }

        public void AddMessage(IMessage message)
        {
            if (message != null)
                _messages.Add(message);
        }

        /// <summary>The messages the handlers added.</summary>
        public IMessage[] Messages
        {
            get { return _messages.ToArray(); }
        }
    }
}
