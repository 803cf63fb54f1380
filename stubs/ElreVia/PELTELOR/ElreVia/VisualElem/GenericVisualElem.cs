// Stand-in of the host (IDE core) type GenericVisualElem: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// An element of a visualisation of a type described by a description tree; created by its type guid it is a
    /// generic element (a function block element, e.g. an alarm table) that <see cref="Init"/> gives its type and name.
    /// Its settings are members by their dotted paths.
    /// </summary>
    [TypeGuid("{6A1D3E8F-2C47-4B95-9E02-B7F41C8D5A63}")]
    public class GenericVisualElem : GenericObject2, IVisualElem15, ICloneable
    {
        [DefaultSerialization("Members")]
        Dictionary<string, object> _members = new Dictionary<string, object>();

        public GenericVisualElem()
        {
        }

        public GenericVisualElem(string stTypeName, IDescriptionTree descriptionTree)
        {
            TypeName = stTypeName;
            DescriptionTree = descriptionTree;
        }

        [DefaultSerialization("TypeName")]
        public string TypeName { get; private set; }

        public IDescriptionTree DescriptionTree { get; }

        [DefaultSerialization("InstanceName")]
        public string InstanceName { get; set; }

        /// <summary>An element is a frame when it has frame information.</summary>
        public bool IsFrame
        {
            get { return FrameInformation != null; }
        }

        [DefaultSerialization("FrameInformation")]
        public IFrameInformation FrameInformation { get; set; }

        [DefaultSerialization("Id")]
        public int Id { get; set; }

        [DefaultSerialization("OwningObjectGuid")]
        public Guid OwningObjectGuid { get; set; }

        [DefaultSerialization("Identification")]
        public Guid Identification { get; set; }

        [DefaultSerialization("X")]
        int _nX;

        [DefaultSerialization("Y")]
        int _nY;

        [DefaultSerialization("Width")]
        int _nWidth;

        [DefaultSerialization("Height")]
        int _nHeight;

        public void SetRect(int nX, int nY, int nWidth, int nHeight)
        {
            _nX = nX;
            _nY = nY;
            _nWidth = nWidth;
            _nHeight = nHeight;
        }

        public void GetRect(ref Rectangle rect, bool bAbsolute, bool bWithBorder)
        {
            rect = new Rectangle(_nX, _nY, _nWidth, _nHeight);
        }

        public void Init(IVisualElemInitData3 initData)
        {
            if (initData == null)
                throw new ArgumentNullException("initData");
            TypeName = initData.TypeName;
            InstanceName = initData.Identifier;
            Id = initData.Id;
            OwningObjectGuid = initData.OwningObjectGuid;
        }

        public IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object defaultValue)
        {
            if (!_members.ContainsKey(stPath))
            {
                if (!bCreate)
                    return null;
                _members.Add(stPath, defaultValue);
            }
            return new Member(this, stPath);
        }

        /// <summary>A copy with its own members (and frame information).</summary>
        public override object Clone()
        {
            var clone = (GenericVisualElem)base.Clone();
            clone._members = new Dictionary<string, object>(_members);
            var frame = FrameInformation as FrameInformation;
            if (frame != null)
                clone.FrameInformation = new FrameInformation { ContainedVisualizations = (string[])frame.ContainedVisualizations.Clone() };
            return clone;
        }

        sealed class Member : IVisualElemMember
        {
            readonly GenericVisualElem _elem;

            public Member(GenericVisualElem elem, string stPath)
            {
                _elem = elem;
                Path = stPath;
            }

            public string Path { get; }

            public object Value
            {
                get { return _elem._members[Path]; }
                set { _elem._members[Path] = value; }
            }
        }
    }
}
