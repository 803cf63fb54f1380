/*
 * Supplies a read-only diff of two project objects shown as XML trees. Each side's object is read
 * through the object manager and serialized with PrettyXmlArchiveWriter into a memory stream. That
 * stream is parsed back into an XmlDocument and converted recursively into element and text diff
 * nodes under a SentinelGenericNode root. Nothing can be accepted or committed: both accept
 * methods return false, IsDirty is false and Finish does nothing.
 */
using System;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class XmlDiffContentProvider : IDiffGenericReadOnlyContentProvider
    {
        private readonly int _nLeftProjectHandle;
        private readonly int _nRightProjectHandle;
        private readonly System.Guid _leftObjectGuid;
        private readonly System.Guid _rightObjectGuid;
        private IDiffGenericViewer _parent;

        internal XmlDiffContentProvider(int nLeftProjectHandle, System.Guid leftObjectGuid, int nRightProjectHandle, System.Guid rightObjectGuid)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
        }

        #region IDiffGenericContentProviderBase Members

        /// <summary>
        /// The viewer hosting this provider; setting null throws.
        /// </summary>
        public IDiffGenericViewer ParentViewer
        {
            get
            {
                return _parent;
            }
            set
            {
                if (value == null) throw new ArgumentNullException("ContainingViewer");
                _parent = value;
            }
        }

        #endregion

        #region IDiffGenericContentProvider Members

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_nLeftProjectHandle, _leftObjectGuid);
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_nRightProjectHandle, _rightObjectGuid);
        }

        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }

        public bool IsDirty()
        {
            return false;
        }

        public void Finish(bool commit)
        {
        }

        #endregion
        
        /// <summary>
        /// The root element itself gets no node: its element and text children become the top-level
        /// nodes under the sentinel, so the root's name and attributes take no part in the
        /// comparison.
        /// </summary>
        private static IDiffGenericNode GetTree(int nProjectHandle, Guid objectGuid)
        {
            XmlDocument docXml = GetXmlDocument(nProjectHandle, objectGuid);

            SentinelGenericNode rootNode = new SentinelGenericNode();
            XmlDiffGenericNodeBase childNode;
            foreach (XmlNode node in GetXmlElementsAndTexts(docXml.DocumentElement))
            {
                childNode = GetTree(node);
                if (childNode != null)
                {
                    rootNode.AddChild(childNode);
                }
            }

            return rootNode;
        }

        /// <summary>
        /// Returns null for anything other than an element or a text node. Children come through
        /// GetXmlElementsAndTexts, so the recursive call below never returns null, which AddChild
        /// would reject.
        /// </summary>
        private static XmlDiffGenericNodeBase GetTree(XmlNode node)
        {
            XmlText textElement = node as XmlText;
            XmlElement xmlElement = node as XmlElement;

            XmlDiffGenericNodeBase currNode = null;
            if (xmlElement != null)
            {
                currNode = new XmlElementDiffGenericNode(xmlElement);
            }
            else if (textElement != null)
            {
                currNode = new XmlTextDiffGenericNode(textElement);
            }

            if (currNode == null)
            {
                return null;
            }

            foreach (XmlNode childNode in GetXmlElementsAndTexts(node))
            {
                currNode.AddChild(GetTree(childNode));
            }

            return currNode;
        }

        private static XmlDocument GetXmlDocument(int nProjectHandle, Guid objectGuid)
        {
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            Debug.Assert(metaObj != null);

            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            IArchiveWriter writer = new PrettyXmlArchiveWriter();
            // The stream overload leaves the stream open after Save, so it can be rewound and
            // parsed here.
            writer.Initialize(stream, Encoding.Unicode);
            writer.Save(metaObj.Object);

            stream.Position = 0;

            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not fetch external resources such as DTDs.
            doc.XmlResolver = null;
            doc.Load(stream);
            // Load has already read the whole stream into the document, so the stream can be
            // closed before the nodes are used.
            stream.Close();

            return doc;
        }

        /// <summary>
        /// Only XmlElement and XmlText children are kept, so comments, CDATA sections, whitespace
        /// nodes and processing instructions never appear in the diff; a null node yields an empty
        /// array.
        /// </summary>
        private static XmlNode[] GetXmlElementsAndTexts(XmlNode node)
        {
            LList<XmlNode> childNodes = new LList<XmlNode>();

            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child is XmlElement || child is XmlText)
                    {
                        childNodes.Add(child);
                    }
                }
            }

            return childNodes.ToArray();
        }
    }
}
