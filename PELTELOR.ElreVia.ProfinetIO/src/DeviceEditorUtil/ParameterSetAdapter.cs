// Written for this build: part of the PROFINET IO plug-in's code that was not shipped with 026 (reads of structured parameters).
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    /// <summary>Reads the parameters of a parameter set by id.</summary>
    internal class ParameterSetAdapter
    {
        readonly IParameterSet _parameters;

        internal ParameterSetAdapter(IParameterSet parameters)
        {
            _parameters = parameters;
        }

        /// <summary>The value of the parameter without string quotes (empty when the set has none).</summary>
        internal string ReadString(long id)
        {
            if (_parameters == null || !_parameters.Contains(id))
                return string.Empty;
            return (_parameters.GetParameter(id).Value ?? string.Empty).Trim('\'');
        }

        /// <summary>Writes the value of the parameter (added as a string parameter when the set has none).</summary>
        internal void Write(long id, string value)
        {
            IParameter parameter = _parameters.Contains(id)
                ? _parameters.GetParameter(id)
                : _parameters.AddParameter(id, "Parameter" + id, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:STRING");
            parameter.Value = value;
        }

        /// <summary>The structured parameter of the id (one that does not exist when the set has none).</summary>
        internal StructParameter ReadStruct(long id)
        {
            IParameter parameter = _parameters != null && _parameters.Contains(id) ? _parameters.GetParameter(id) : null;
            return new StructParameter(parameter);
        }
    }

    /// <summary>A structured parameter whose members are read by name.</summary>
    internal class StructParameter
    {
        readonly IDataElement _element;

        internal StructParameter(IDataElement element)
        {
            _element = element;
        }

        internal bool Exists
        {
            get { return _element != null; }
        }

        /// <summary>The member's text without string quotes (empty when it has none).</summary>
        internal string ReadString(string member)
        {
            IDataElement element = Member(member);
            return (element.Value ?? string.Empty).Trim('\'');
        }

        /// <summary>The member's number as <see cref="ReadNumber{T}"/> reads it; 0 when the member holds no value yet.</summary>
        internal T ReadNumberOrZero<T>(string member)
        {
            if (string.IsNullOrWhiteSpace(Member(member).Value))
                return (T)Convert.ChangeType(0, typeof(T), CultureInfo.InvariantCulture);
            return ReadNumber<T>(member);
        }

        /// <summary>The member as a boolean (TRUE/FALSE or a number, not 0 is true); false when it holds no value yet.</summary>
        internal bool ReadBool(string member)
        {
            string text = ReadString(member).Trim();
            if (text.Length == 0)
                return false;
            if (string.Equals(text, "TRUE", StringComparison.OrdinalIgnoreCase))
                return true;
            if (string.Equals(text, "FALSE", StringComparison.OrdinalIgnoreCase))
                return false;
            return ReadNumber<ulong>(member) != 0;
        }

        /// <summary>Writes the member's value.</summary>
        internal void Write(string member, string value)
        {
            Member(member).Value = value;
        }

        IDataElement Member(string member)
        {
            IDataElement element = _element != null && _element.HasSubElements ? _element.SubElements[member] : null;
            if (element == null)
                throw new ArgumentException("No member " + member, "member");
            return element;
        }

        /// <summary>The member's value (an IEC number: decimal or 2#/8#/16#, with underscores) as <typeparamref name="T"/>.</summary>
        internal T ReadNumber<T>(string member)
        {
            IDataElement element = _element != null && _element.HasSubElements ? _element.SubElements[member] : null;
            if (element == null)
                throw new ArgumentException("No member " + member, "member");
            string text = (element.Value ?? string.Empty).Replace("_", string.Empty).Trim();
            int hash = text.IndexOf('#');
            int radix = 10;
            if (hash > 0 && char.IsDigit(text[0]))
            {
                radix = int.Parse(text.Substring(0, hash), CultureInfo.InvariantCulture);
                text = text.Substring(hash + 1);
            }
            else if (hash > 0)
            {
                text = text.Substring(hash + 1);
            }
            ulong value = radix == 10 ? ulong.Parse(text, CultureInfo.InvariantCulture) : Convert.ToUInt64(text, radix);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
