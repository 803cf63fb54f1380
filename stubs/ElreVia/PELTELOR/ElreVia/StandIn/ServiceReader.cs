// Stand-in of the host (IDE core) type ServiceReader: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A controller's reply, read from the encoding that <see cref="TaggedServiceWriter"/> writes.</summary>
    public class ServiceReader : IServiceReader
    {
        readonly List<IServiceTagReader> _tags;

        readonly byte[] _content;

        public ServiceReader(byte[] content)
        {
            if (content == null)
                throw new ArgumentNullException("content");
            _content = content;
            _tags = Parse(content, 0, content.Length);
        }

        public IServiceTagEnumerator GetEnumerator()
        {
            return new TagEnumerator(_tags);
        }

        /// <summary>The stand-in reader is made from the reply's tags only: it carries no header (null).</summary>
        public IServiceHeader Header
        {
            get { return null; }
        }

        /// <summary>The content the reply was made of.</summary>
        public byte[] GetContent()
        {
            return _content;
        }

        static List<IServiceTagReader> Parse(byte[] content, int nStart, int nEnd)
        {
            var tags = new List<IServiceTagReader>();
            int pos = nStart;
            while (pos < nEnd)
            {
                if (nEnd - pos < 8)
                    throw new FormatException("A tag header is cut off.");
                uint tagId = BitConverter.ToUInt32(content, pos);
                int nLength = (int)BitConverter.ToUInt32(content, pos + 4);
                pos += 8;
                if (nLength < 0 || nLength > nEnd - pos)
                    throw new FormatException(string.Format("Tag 0x{0:x} is longer than its parent.", tagId));
                tags.Add(new TagReader(tagId, content, pos, nLength));
                pos += nLength;
            }
            return tags;
        }

        class TagReader : IServiceTagReader
        {
            readonly byte[] _content;
            readonly int _nEnd;
            readonly int _nStart;
            int _nPos;

            internal TagReader(uint tagId, byte[] content, int nStart, int nLength)
            {
                TagId = tagId;
                _content = content;
                _nStart = nStart;
                _nPos = nStart;
                _nEnd = nStart + nLength;
            }

            public uint TagId { get; }

            public bool IsDataTag
            {
                get { return (TagId & 0x80) == 0; }
            }

            public ushort ReadUShort()
            {
                if (_nEnd - _nPos < 2)
                    throw new InvalidOperationException(string.Format("Tag 0x{0:x} holds no more data.", TagId));
                ushort value = BitConverter.ToUInt16(_content, _nPos);
                _nPos += 2;
                return value;
            }

            public byte ReadByte()
            {
                if (_nEnd - _nPos < 1)
                    throw new InvalidOperationException(string.Format("Tag 0x{0:x} holds no more data.", TagId));
                return _content[_nPos++];
            }

            public byte[] ReadBytes()
            {
                var data = new byte[_nEnd - _nPos];
                Array.Copy(_content, _nPos, data, 0, data.Length);
                _nPos = _nEnd;
                return data;
            }

            public string ReadString(System.Text.Encoding encoding)
            {
                int nZero = Array.IndexOf(_content, (byte)0, _nPos, _nEnd - _nPos);
                int nLength = (nZero < 0 ? _nEnd : nZero) - _nPos;
                string stText = encoding.GetString(_content, _nPos, nLength);
                _nPos = nZero < 0 ? _nEnd : nZero + 1;
                return stText;
            }

            public IServiceTagEnumerator GetEnumerator()
            {
                return new TagEnumerator(IsDataTag ? new List<IServiceTagReader>() : Parse(_content, _nStart, _nEnd));
            }
        }

        class TagEnumerator : IServiceTagEnumerator
        {
            readonly List<IServiceTagReader> _tags;
            int _nIndex = -1;

            internal TagEnumerator(List<IServiceTagReader> tags)
            {
                _tags = tags;
            }

            public IServiceTagReader Current
            {
                get { return _tags[_nIndex]; }
            }

            public bool MoveNext()
            {
                return ++_nIndex < _tags.Count;
            }
        }
    }
}
