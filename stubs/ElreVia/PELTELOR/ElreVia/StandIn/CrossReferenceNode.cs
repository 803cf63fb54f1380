// Stand-in of the host (IDE core) type CrossReferenceNode: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A cross-reference node: the place of its access, what was found there and the texts the cross-reference list shows.</summary>
    internal class CrossReferenceNode : ICrossReferenceNode, IMessage
    {
        public CrossReferenceNode(IAccessInfo2 accessInfo)
        {
            AccessInfo = accessInfo;
        }

        public CrossReferenceNode(string stName, IAccessInfo2 accessInfo, IVariable variable, ISignature signature, IMetaObject metaObject, string stTypeText, string stAddressText, string stLocation, string stCommentText)
            : this(accessInfo)
        {
            NameText = stName;
            Variable = variable;
            Signature = signature;
            MetaObject = metaObject;
            TypeText = stTypeText;
            AddressText = stAddressText;
            Location = stLocation;
            CommentText = stCommentText;
        }

        public long Position
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.Position; }
        }

        public short PositionOffset
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.PositionOffset; }
        }

        public short Length
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.Length; }
        }

        public IAccessInfo AccessInfo { get; }

        public int ProjectHandle
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.ProjectHandle; }
        }

        public System.Guid ObjectGuid
        {
            get { return ((IAccessInfo2)AccessInfo).SourcePosition.ObjectGuid; }
        }

        public ISignature Signature { get; }

        /// <summary>How the name matched the searched name (set by the service that made the node).</summary>
        public CrossReferenceMatchType MatchType { get; internal set; } = CrossReferenceMatchType.Full;

        /// <summary>The stand-in finds nodes in documents (texts).</summary>
        public CrossReferenceScopeType ScopeType { get; internal set; } = CrossReferenceScopeType.Document;

        public IVariable Variable { get; }

        public IMetaObject MetaObject { get; }

        public string NameText { get; }

        /// <summary>How the symbol is accessed, as the cross-reference list shows it.</summary>
        public string AccessText
        {
            get
            {
                switch (AccessInfo.Access)
                {
                    case AccessFlag.IECWriterWAIT: return "Declaration";
                    case AccessFlag.READ: return "Read";
                    case AccessFlag.WRITE: return "Write";
                    case AccessFlag.CALL: return "Call";
                    case AccessFlag.OtDeclaredType: return "Declared type";
                    default: return AccessInfo.Access.ToString();
                }
            }
        }

        public string TypeText { get; }

        public string AddressText { get; }

        public string Location { get; }

        public string CommentText { get; }

        /// <summary>As a message: the name found and how it is accessed.</summary>
        public string Text
        {
            get { return string.Format("{0}: {1}", NameText, AccessText); }
        }

        public Severity Severity
        {
            get { return Severity.Text; }
        }
    }
}
