// Stand-in half of the host's device object plug-in (type ParameterSet): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The parameters of a device by id.</summary>
    internal class ParameterSet : IParameterSet6
    {
        readonly List<IParameter> _parameters = new List<IParameter>();

        /// <summary>The device whose parameters these are (null: a set of a description).</summary>
        internal IDeviceObject Device { get; set; }

        /// <summary>The connector whose host parameters these are (null: the device's own parameters).</summary>
        internal IConnector Connector { get; set; }

        public IParameter this[int nIndex]
        {
            get { return _parameters[nIndex]; }
        }

        public int Count
        {
            get { return _parameters.Count; }
        }

        public bool Contains(long lParameterId)
        {
            return GetParameter(lParameterId) != null;
        }

        public IParameter GetParameter(long lParameterId)
        {
            return _parameters.Find(p => p.Id == lParameterId);
        }

        public void RemoveParameter(long lParameterId)
        {
            _parameters.RemoveAll(p => p.Id == lParameterId);
        }

        /// <summary>A parameter with the same id is replaced.</summary>
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            RemoveParameter(lParameterId);
            var parameter = new Parameter(lParameterId, stName, channelType, new DataElementBase(stType)) { OnlineAccess = onlineAccess, OfflineAccess = offlineAccess, Set = this };
            _parameters.Add(parameter);
            return parameter;
        }

        /// <summary>Adds an enumeration parameter (its values those of the description); a parameter with the same id is replaced.</summary>
        internal Parameter AddEnumeration(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType,
            string stType, IEnumerationValue[] values)
        {
            RemoveParameter(lParameterId);
            var parameter = new EnumerationParameter(lParameterId, stName, channelType, new DataElementBase(stType), values) { OnlineAccess = onlineAccess, OfflineAccess = offlineAccess, Set = this };
            _parameters.Add(parameter);
            return parameter;
        }

        /// <summary>Adds copies of the parameters (with their values and access rights) to the other set.</summary>
        internal void CopyTo(ParameterSet other)
        {
            foreach (Parameter parameter in _parameters)
            {
                var enumeration = parameter as EnumerationParameter;
                var copy = enumeration != null
                    ? other.AddEnumeration(parameter.Id, parameter.VisibleName, parameter.OnlineAccess, parameter.OfflineAccess,
                        parameter.ChannelType, parameter.DataElementBase.Type, enumeration.Values)
                    : (Parameter)other.AddParameter(parameter.Id, parameter.VisibleName, parameter.OnlineAccess, parameter.OfflineAccess,
                    parameter.ChannelType, parameter.DataElementBase.Type);
                copy.Value = parameter.Value;
                copy.DefaultValue = parameter.DefaultValue;
                copy.Section = parameter.Section;
                if (parameter.HasSubElements)
                    CopyMembers(parameter, copy);
            }
        }

        /// <summary>
        /// Adds copies of the parameters of another set (a description's): their ids, names, access rights, channel types,
        /// types and values, the values of an enumeration parameter's enumeration, and the values of a structured
        /// parameter's members.
        /// </summary>
        internal void CopyFrom(IParameterSet source)
        {
            if (source == null)
                return;
            foreach (IParameter parameter in source)
            {
                string stType = (parameter as IDataElement2)?.BaseType;
                IEnumerationValue[] values = null;
                var enumeration = parameter as IEnumerationDataElement;
                if (enumeration != null && enumeration.EnumerationValues != null)
                    values = new List<IEnumerationValue>(System.Linq.Enumerable.OfType<IEnumerationValue>(enumeration.EnumerationValues)).ToArray();
                var copy = values != null && values.Length > 0
                    ? AddEnumeration(parameter.Id, parameter.VisibleName, parameter.GetAccessRight(true), parameter.GetAccessRight(false),
                        parameter.ChannelType, stType, values)
                    : (Parameter)AddParameter(parameter.Id, parameter.VisibleName, parameter.GetAccessRight(true), parameter.GetAccessRight(false),
                        parameter.ChannelType, stType);
                copy.Value = parameter.Value;
                copy.DefaultValue = parameter.DefaultValue;
                copy.Description = (parameter as IDataElement2)?.Description;
                var range = parameter as IDataElement2;
                if (range != null && range.IsRangeType)
                {
                    copy.SetMinValue(range.MinValue);
                    copy.SetMaxValue(range.MaxValue);
                }
                if (copy.HasSubElements && parameter.HasSubElements)
                    CopyMembers(parameter, copy);
            }
        }

        /// <summary>
        /// Adds the parameters of a parameter set element of a description (its Parameter elements: the attributes
        /// ParameterId and type, the texts of Name and Default) that the set lacks.
        /// </summary>
        internal void ReadFrom(XmlNode parameterSet)
        {
            if (parameterSet == null)
                return;
            foreach (XmlElement element in parameterSet.SelectNodes("Parameter"))
            {
                long lId = long.Parse(element.GetAttribute("ParameterId"), CultureInfo.InvariantCulture);
                if (Contains(lId))
                    continue;
                var parameter = (Parameter)AddParameter(lId, element["Name"]?.InnerText, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, element.GetAttribute("type"));
                parameter.DefaultValue = parameter.Value = element["Default"]?.InnerText;
            }
        }

        /// <summary>
        /// The members of a structured parameter (or the elements of an array) take the values, types, ranges and members
        /// (deeply) of the source's members of the same identifier.
        /// </summary>
        static void CopyMembers(IDataElement source, Parameter copy)
        {
            foreach (IDataElement member in source.SubElements)
            {
                string stIdentifier = (member as IDataElement2)?.Identifier ?? member.VisibleName;
                var target = copy.SubElements[stIdentifier];
                var structMember = target as StructMember;
                if (structMember != null)
                    structMember.CopyFrom(member);
                else if (target != null)
                    target.Value = member.Value;
            }
        }

        int _nUpdates;

        /// <summary>The stand-in raises no change events, so an update only counts its nesting.</summary>
        public void BeginUpdate()
        {
            _nUpdates++;
        }

        public void EndUpdate()
        {
            if (_nUpdates > 0)
                _nUpdates--;
        }

        /// <summary>The texts of the set's parameters (names and descriptions).</summary>
        public IStringTable StringTable { get; } = new StringTable();

        public IParameter AddParameter(long lParameterId, IStringRef visibleName, IStringRef description, AccessRight onlineAccess,
            AccessRight offlineAccess, ChannelType channelType, string stType, string stDefaultValue)
        {
            var parameter = (Parameter)AddParameter(lParameterId, visibleName == null ? null : visibleName.Default, onlineAccess, offlineAccess, channelType, stType);
            parameter.SetDescription(description);
            if (stDefaultValue != null)
            {
                parameter.DefaultValue = stDefaultValue;
                parameter.Value = stDefaultValue;
            }
            return parameter;
        }

        readonly List<ParameterSection> _sections = new List<ParameterSection>();

        /// <summary>The section each parameter was added in (parameters added without one are at the top).</summary>
        readonly Dictionary<long, IParameterSection2> _parameterSections = new Dictionary<long, IParameterSection2>();

        public IParameterSection2[] GetTopLevelSections()
        {
            return _sections.ToArray();
        }

        public IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nIndex)
        {
            return ParameterSection.Insert(_sections, new ParameterSection(name, description), nIndex);
        }

        public IParameter AddParameter(long lParameterId, IStringRef visibleName, IStringRef description, AccessRight onlineAccess,
            AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection2 section)
        {
            IParameter parameter = AddParameter(lParameterId, visibleName, description, onlineAccess, offlineAccess, channelType, stType, (string)null);
            ((Parameter)parameter).Section = section;
            if (section != null)
                _parameterSections[lParameterId] = section;
            else
                _parameterSections.Remove(lParameterId);
            return parameter;
        }

        public IEnumerator GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }
    }
}
