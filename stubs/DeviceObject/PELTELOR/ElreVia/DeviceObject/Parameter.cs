// Stand-in half of the host's device object plug-in (type Parameter): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter of a device.</summary>
    internal class Parameter : IParameter16, IParameter21, IParameter3, IParameter2, IParameter5, IDataElement12, IDataElement2
    {
        public Parameter(long lId, string stVisibleName, ChannelType channelType, DataElementBase dataElement)
        {
            Id = lId;
            VisibleName = stVisibleName;
            VisibleNameDefault = stVisibleName;
            ChannelType = channelType;
            DataElementBase = dataElement;
        }

        public long Id { get; private set; }

        /// <summary>The set the parameter belongs to (it knows the device and connector).</summary>
        internal ParameterSet Set { get; set; }

        /// <summary>The device the parameter belongs to (null for a parameter of a description).</summary>
        public IDeviceObject GetAssociatedDeviceObject
        {
            get { return Set?.Device; }
        }

        /// <summary>The connector whose host parameter this is (null for a device's own parameter).</summary>
        public IConnector GetAssociatedConnector
        {
            get { return Set?.Connector; }
        }

        /// <summary>Gives the parameter another id (its set finds it under the new id).</summary>
        public void SetParameterId(long lParameterId)
        {
            Id = lParameterId;
        }

        public string VisibleName { get; private set; }

        /// <summary>The name of the description (the name the parameter was made with).</summary>
        public string VisibleNameDefault { get; }

        /// <summary>The name the user sees is the text the string reference carries.</summary>
        public void SetName(IStringRef name)
        {
            VisibleName = name == null ? VisibleNameDefault : name.Default;
        }

        /// <summary>The unit (empty for none).</summary>
        public string Unit { get; private set; } = string.Empty;

        /// <summary>The unit is the text the string reference carries.</summary>
        public void SetUnit(IStringRef unit)
        {
            Unit = unit == null ? string.Empty : unit.Default;
        }

        /// <summary>The text the parameter's plug-in keeps with it.</summary>
        public string DriverSpecific { get; set; }

        /// <summary>The stand-in's parameters carry no diagnosis (IParameter2, IParameter5: the host's chain of parameter interfaces).</summary>
        public DiagType DiagType
        {
            get { return default(DiagType); }
        }

        public ChannelType ChannelType { get; }

        string _stValue;

        /// <summary>The value; a change of it in a device of a project is told to the device editors open on the device.</summary>
        public string Value
        {
            get { return _stValue; }
            set
            {
                if (value == _stValue)
                    return;
                _stValue = value;
                Core.Objects.IMetaObject metaObject = Set?.Device?.MetaObject;
                if (metaObject != null)
                    StandIn.DeviceEditorView.RaiseParameterChanged(metaObject.ProjectHandle, metaObject.ObjectGuid, this, Set.Connector?.ConnectorId ?? -1);
            }
        }

        public string DefaultValue { get; set; }

        public DataElementBase DataElementBase { get; }

        /// <summary>A parameter of a local type (a struct the description declares, e.g. "localTypes:Struct_SDOParameters" or "local:ModbusItem") is structured; others are not.</summary>
        public bool HasSubElements
        {
            get { return IsLocalType || IsArrayType; }
        }

        /// <summary>An array-typed parameter ("std:ARRAY[0..3] OF WORD") has its elements as sub-elements.</summary>
        bool IsArrayType
        {
            get { return ArrayTypes.TryParse(DataElementBase.Type, out _, out _, out _); }
        }

        /// <summary>Of a struct type the description declares (an enumeration type it declares is no struct).</summary>
        bool IsLocalType
        {
            get
            {
                return !(this is IEnumerationDataElement) && DataElementBase.Type != null && (DataElementBase.Type.StartsWith("localTypes:", System.StringComparison.Ordinal)
                    || DataElementBase.Type.StartsWith("local:", System.StringComparison.Ordinal));
            }
        }

        IDataElementCollection _subElements;

        /// <summary>The members of a parameter of a local type (open: see <see cref="DataElementCollection"/>); none of another parameter.</summary>
        public IDataElementCollection SubElements
        {
            get { return _subElements ?? (_subElements = NewSubElements()); }
        }

        public IDataElement this[string stIdentifier]
        {
            get { return SubElements[stIdentifier]; }
        }

        /// <summary>The members of a local type (open) or the elements of an array type (each with its bits for BYTE/WORD).</summary>
        DataElementCollection NewSubElements()
        {
            var elements = new DataElementCollection(IsLocalType);
            int nLower, nUpper;
            string stElementType;
            if (ArrayTypes.TryParse(DataElementBase.Type, out nLower, out nUpper, out stElementType))
            {
                for (int i = nLower; i <= nUpper; i++)
                    elements.Add(StructMember.ArrayElement(i.ToString(CultureInfo.InvariantCulture), stElementType));
            }
            return elements;
        }

        public bool HasBaseType
        {
            get { return DataElementBase.HasIecType; }
        }

        internal AccessRight OnlineAccess { get; set; }

        internal AccessRight OfflineAccess { get; set; }

        public AccessRight GetAccessRight(bool bOnline)
        {
            return bOnline ? OnlineAccess : OfflineAccess;
        }

        /// <summary>A parameter of the stand-in device is written on download unless set otherwise.</summary>
        public bool Download { get; private set; } = true;

        public void SetDownload(bool bDownload)
        {
            Download = bDownload;
        }

        public void SetAccessRight(bool bOnline, AccessRight accessRight)
        {
            if (bOnline)
                OnlineAccess = accessRight;
            else
                OfflineAccess = accessRight;
        }

        /// <summary>The identifier of a parameter is its id.</summary>
        public string Identifier
        {
            get { return Id.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>The type name as the stand-in device's description gives it (the same for the IEC type).</summary>
        public string ParamType
        {
            get { return DataElementBase.Type; }
        }

        public string BaseType
        {
            get { return DataElementBase.Type; }
        }

        /// <summary>Only a parameter whose description gives the values of an enumeration (<see cref="EnumerationParameter"/>) is one.</summary>
        public bool IsEnumeration
        {
            get { return this is IEnumerationDataElement; }
        }

        public bool IsRangeType
        {
            get { return MinValue != null || MaxValue != null; }
        }

        public string MinValue { get; private set; }

        public string MaxValue { get; private set; }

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

        public string Description { get; set; }

        /// <summary>The description is the text the string reference carries.</summary>
        public void SetDescription(IStringRef description)
        {
            Description = description == null ? null : description.Default;
        }

        public IIoMapping IoMapping { get; } = new IoMapping();

        public string UserComment { get; set; }

        /// <summary>The section of its set the parameter was added in (null at the top).</summary>
        public IParameterSection Section { get; internal set; }

        /// <summary>The path by which the parameter is reached symbolically.</summary>
        public string SymbolicAccess { get; set; }
    }
}
