// Written for this build: part of 116's own code that was not shipped: the columns of the alarm import and export files.
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns
{
    /// <summary>A column named as its kind.</summary>
    internal sealed class SimpleExportColumn : IExportColumn
    {
        internal SimpleExportColumn(EExportColumns columnType)
        {
            ColumnType = columnType;
        }

        public EExportColumns ColumnType { get; }

        public string ColumnHeader
        {
            get { return ColumnType.ToString(); }
        }

        public object Data
        {
            get { return null; }
        }
    }

    /// <summary>The default text (no language) or a translation of message n: headers Message, Message_de, Message3, Message3_de.</summary>
    internal sealed class MessageExportColumn : IExportColumn
    {
        readonly MessageSpecification _specification;

        internal MessageExportColumn(int nWhichMessage, string stLanguage)
        {
            _specification = new MessageSpecification(nWhichMessage, stLanguage ?? string.Empty);
        }

        public EExportColumns ColumnType
        {
            get
            {
                int nWhich = _specification.WhichMessage;
                if (nWhich <= 1)
                    return EExportColumns.Message;
                if (nWhich <= 10)
                    return EExportColumns.Message2 + (nWhich - 2);
                return EExportColumns.Unknown;
            }
        }

        public string ColumnHeader
        {
            get
            {
                string stHeader = EExportColumns.Message.ToString() + (_specification.WhichMessage <= 1 ? string.Empty : _specification.WhichMessage.ToString());
                return string.IsNullOrEmpty(_specification.Language) ? stHeader : stHeader + "_" + _specification.Language;
            }
        }

        public object Data
        {
            get { return _specification; }
        }
    }

    /// <summary>One of the cells of the details section (headers Details1, Details2, ...): the settings of the observation.</summary>
    internal sealed class DetailsSectionExportColumn : IExportColumn
    {
        readonly int _nIndex;

        internal DetailsSectionExportColumn(int nIndex)
        {
            _nIndex = nIndex;
        }

        public EExportColumns ColumnType
        {
            get { return EExportColumns.Details; }
        }

        public string ColumnHeader
        {
            get { return EExportColumns.Details.ToString() + _nIndex; }
        }

        public object Data
        {
            get { return _nIndex; }
        }
    }

    /// <summary>A header no column has: its data is the header.</summary>
    internal sealed class UndefinedExportColumn : IExportColumn
    {
        readonly string _stHeader;

        internal UndefinedExportColumn(string stHeader)
        {
            _stHeader = stHeader;
        }

        public EExportColumns ColumnType
        {
            get { return EExportColumns.Unknown; }
        }

        public string ColumnHeader
        {
            get { return _stHeader; }
        }

        public object Data
        {
            get { return _stHeader; }
        }
    }
}
