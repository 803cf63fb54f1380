// Stand-in half of the host's device object plug-in (type StructMember): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
// A member of a structured parameter (of a local type: open, every member named is one) or an element of an array
// parameter: its value, type, range, description, access and I/O mapping, and its own members (a member copied from a
// description's structured member keeps that member's members; an element of an array of BYTE/WORD has its bits).
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceObject
{
    internal class StructMember : IDataElement2, IDataElement4, IDataElement8
    {
        readonly DataElementCollection _subElements;

        public StructMember(string stIdentifier) : this(stIdentifier, null, false)
        {
        }

        /// <param name="bOpen">whether every member named is one (a member of a local type)</param>
        internal StructMember(string stIdentifier, string stType, bool bOpen)
        {
            VisibleName = stIdentifier;
            Identifier = stIdentifier;
            BaseType = stType;
            _subElements = new DataElementCollection(bOpen);
        }

        public string Value { get; set; }

        public string DefaultValue { get; private set; }

        public string VisibleName { get; private set; }

        public string Identifier { get; }

        public bool HasSubElements
        {
            get { return _subElements.Count > 0; }
        }

        public IDataElementCollection SubElements
        {
            get { return _subElements; }
        }

        public IDataElement this[string stIdentifier]
        {
            get { return SubElements[stIdentifier]; }
        }

        public string BaseType { get; private set; }

        public bool HasBaseType
        {
            get { return !string.IsNullOrEmpty(BaseType); }
        }

        public bool IsEnumeration
        {
            get { return false; }
        }

        public bool IsRangeType
        {
            get { return MinValue != null || MaxValue != null; }
        }

        public string MinValue { get; private set; }

        public string MaxValue { get; private set; }

        public string Description { get; private set; }

        public void SetDescription(IStringRef description)
        {
            Description = description == null ? null : description.Default;
        }

        public void SetName(IStringRef name)
        {
            VisibleName = name == null ? Identifier : name.Default;
        }

        public IIoMapping IoMapping { get; } = new IoMapping();

        AccessRight _onlineAccess = AccessRight.ReadWrite;
        AccessRight _offlineAccess = AccessRight.ReadWrite;

        public AccessRight GetAccessRight(bool bOnline)
        {
            return bOnline ? _onlineAccess : _offlineAccess;
        }

        public void SetAccessRight(bool bOnline, AccessRight accessRight)
        {
            if (bOnline)
                _onlineAccess = accessRight;
            else
                _offlineAccess = accessRight;
        }

        public string UserComment { get; set; }

        public void SetMinValue(string stValue)
        {
            MinValue = stValue;
        }

        public void SetMaxValue(string stValue)
        {
            MaxValue = stValue;
        }

        public void SetDefaultValue(string stValue)
        {
            DefaultValue = stValue;
        }

        public string GetTypeString()
        {
            return BaseType;
        }

        public long GetBitSize()
        {
            return ArrayTypes.BitSize(BaseType);
        }

        public long GetBitOffset()
        {
            return 0;
        }

        /// <summary>Takes the value, type, range, description and the members (deeply) of another data element.</summary>
        internal void CopyFrom(IDataElement source)
        {
            Value = source.Value;
            DefaultValue = source.DefaultValue;
            var source2 = source as IDataElement2;
            if (source2 != null)
            {
                if (source2.HasBaseType)
                    BaseType = source2.BaseType;
                MinValue = source2.MinValue;
                MaxValue = source2.MaxValue;
                Description = source2.Description;
                _onlineAccess = source2.GetAccessRight(true);
                _offlineAccess = source2.GetAccessRight(false);
            }
            if (!source.HasSubElements)
                return;
            foreach (IDataElement member in source.SubElements)
            {
                string stIdentifier = (member as IDataElement2)?.Identifier ?? member.VisibleName;
                var copy = _subElements[stIdentifier] as StructMember;
                if (copy == null)
                {
                    copy = new StructMember(stIdentifier, null, true);
                    _subElements.Add(copy);
                }
                copy.CopyFrom(member);
            }
        }

        /// <summary>An element of an array of that element type (its bits, for a BYTE or WORD).</summary>
        internal static StructMember ArrayElement(string stIdentifier, string stElementType)
        {
            var element = new StructMember(stIdentifier, stElementType, false);
            long nBits = ArrayTypes.IsBitString(stElementType) ? ArrayTypes.BitSize(stElementType) : 0;
            for (long i = 0; i < nBits; i++)
                element._subElements.Add(new StructMember(i.ToString(CultureInfo.InvariantCulture), "std:BIT", false));
            return element;
        }
    }
}
