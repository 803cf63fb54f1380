// Missing code of part 180 (not shipped): a node of the library browser, written for this build from its callers.
// Its cache layout (a "Node" element with the attributes Name and ObjectGuid and its child nodes) is this build's own.
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>An object of a library (and the objects below it) as the library browser shows it.</summary>
    internal class LibraryBrowserNode : ILibraryBrowserNode
    {
        /// <summary>The node read back from the browser cache.</summary>
        internal LibraryBrowserNode(LibraryBrowserNode parent, XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            Parent = parent;
            Name = element.GetAttribute("Name");
            Guid guid;
            ObjectGuid = Guid.TryParse(element.GetAttribute("ObjectGuid"), out guid) ? guid : Guid.Empty;
            var children = new LList<LibraryBrowserNode>();
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement && node.Name == "Node")
                    children.Add(new LibraryBrowserNode(this, (XmlElement)node));
            }
            _children = children.ToArray();
        }

        /// <summary>The node of an object of a loaded library project (its children are the objects below it).</summary>
        internal LibraryBrowserNode(LibraryBrowserNode parent, IMetaObjectStub stub, IPreCompileContext pcc)
        {
            if (stub == null)
                throw new ArgumentNullException("stub");
            Parent = parent;
            Name = stub.Name;
            ObjectGuid = stub.ObjectGuid;
            var children = new LList<LibraryBrowserNode>();
            foreach (Guid childGuid in stub.SubObjectGuids)
            {
                IMetaObjectStub childStub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, childGuid);
                if (childStub != null)
                    children.Add(new LibraryBrowserNode(this, childStub, pcc));
            }
            _children = children.ToArray();
        }

        public string Name { get; }

        public Guid ObjectGuid { get; }

        public ILibraryBrowserNode Parent { get; }

        public ILibraryBrowserNode[] Children
        {
            get { return _children; }
        }

        internal void Save(XmlWriter writer)
        {
            writer.WriteStartElement("Node");
            writer.WriteAttributeString("Name", Name ?? string.Empty);
            writer.WriteAttributeString("ObjectGuid", ObjectGuid.ToString());
            foreach (LibraryBrowserNode child in _children)
                child.Save(writer);
            writer.WriteEndElement();
        }

        readonly LibraryBrowserNode[] _children;
    }
}
