// Stand-in of the host (IDE core) type TaggedServiceWriter: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A request to a controller, written as a tree of tags. The content is the sequence of the
    /// top-level tags; a tag is its id and the length of its payload (each a 32-bit Intel number)
    /// followed by the payload: data, or the tags it holds. Ids with bit 0x80 set are complex tags.
    /// </summary>
    public class TaggedServiceWriter : ITaggedServiceWriter, IComplexNodeWriter
    {
        readonly ComplexNode _top = new ComplexNode(0);

        public TaggedServiceWriter(ushort usServiceGroup, ushort usService)
        {
            ServiceGroup = usServiceGroup;
            Service = usService;
        }

        public ushort ServiceGroup { get; }

        public ushort Service { get; }

        public IComplexNodeWriter AddComplexTag(uint tagId)
        {
            return _top.AddComplexTag(tagId);
        }

        public IDataNodeWriter AddDataTag(uint tagId, ContentAlignment alignment)
        {
            return _top.AddDataTag(tagId, alignment);
        }

        public IComplexNodeWriter AddComplexTag(int tagId)
        {
            return AddComplexTag((uint)tagId);
        }

        public IDataNodeWriter AddDataTag(int tagId, ContentAlignment alignment)
        {
            return AddDataTag((uint)tagId, alignment);
        }

        /// <summary>The tags written so far, encoded.</summary>
        public byte[] GetContent()
        {
            using (var stream = new MemoryStream())
            {
                _top.WriteChildren(new BinaryWriter(stream));
                return stream.ToArray();
            }
        }

        abstract class Node
        {
            internal readonly uint TagId;

            protected Node(uint tagId)
            {
                TagId = tagId;
            }

            internal abstract byte[] Payload();

            internal void WriteTo(BinaryWriter writer)
            {
                byte[] payload = Payload();
                writer.Write(TagId);
                writer.Write((uint)payload.Length);
                writer.Write(payload);
            }
        }

        class ComplexNode : Node, IComplexNodeWriter
        {
            readonly List<Node> _children = new List<Node>();

            internal ComplexNode(uint tagId) : base(tagId)
            {
            }

            public IComplexNodeWriter AddComplexTag(uint tagId)
            {
                if ((tagId & 0x80) == 0)
                    throw new ArgumentException(string.Format("Tag 0x{0:x} is a data tag.", tagId), "tagId");
                var node = new ComplexNode(tagId);
                _children.Add(node);
                return node;
            }

            public IDataNodeWriter AddDataTag(uint tagId, ContentAlignment alignment)
            {
                if ((tagId & 0x80) != 0)
                    throw new ArgumentException(string.Format("Tag 0x{0:x} is a complex tag.", tagId), "tagId");
                var node = new DataNode(tagId, alignment);
                _children.Add(node);
                return node;
            }

            public IComplexNodeWriter AddComplexTag(int tagId)
            {
                return AddComplexTag((uint)tagId);
            }

            public IDataNodeWriter AddDataTag(int tagId, ContentAlignment alignment)
            {
                return AddDataTag((uint)tagId, alignment);
            }

            internal void WriteChildren(BinaryWriter writer)
            {
                foreach (Node child in _children)
                    child.WriteTo(writer);
            }

            internal override byte[] Payload()
            {
                using (var stream = new MemoryStream())
                {
                    WriteChildren(new BinaryWriter(stream));
                    return stream.ToArray();
                }
            }
        }

        class DataNode : Node, IDataNodeWriter
        {
            readonly MemoryStream _data = new MemoryStream();
            readonly int _nAlignment;

            internal DataNode(uint tagId, ContentAlignment alignment) : base(tagId)
            {
                _nAlignment = alignment == ContentAlignment.Align40 ? 4 : 1;
            }

            public void Write(byte value)
            {
                _data.WriteByte(value);
            }

            public void Write(uint value)
            {
                Write(BitConverter.GetBytes(value));
            }

            public void Write(ushort value)
            {
                Write(BitConverter.GetBytes(value));
            }

            public void Write(byte[] data)
            {
                _data.Write(data, 0, data.Length);
            }

            public void Write(string stText, System.Text.Encoding encoding)
            {
                Write(encoding.GetBytes(stText));
            }

            public void AlignWithFillByte(byte fill)
            {
                while (_data.Length % _nAlignment != 0)
                    _data.WriteByte(fill);
            }

            internal override byte[] Payload()
            {
                return _data.ToArray();
            }
        }
    }
}
