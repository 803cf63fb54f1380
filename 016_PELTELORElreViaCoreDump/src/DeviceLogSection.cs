using System;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;

namespace PELTELOR.ElreVia.CoreDump
{
    internal class DeviceLogSection : CoreDumpSection
    {
        internal DeviceLogSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size)
            :
            base(binReader, flags, offset, size)
        {
        }

        public override void Load()
        {
            this.BinReader.Position = this.Offset;
            long end = (long)this.Offset + this.Size;
            // Per entry: severity, component id, component name length and bytes, timestamp format
            // byte, 32- or 64-bit timestamp, info length and bytes.
            int logEntryCount = this.BinReader.MetaReadInt32();
            for (int ii = 0; ii < logEntryCount; ii++)
            {
                LoggerEntries logEntry = new LoggerEntries();

                logEntry.SetSeverity(this.BinReader.MetaReadUInt32());
                logEntry.CmpID = this.BinReader.MetaReadUInt32();
                int size = this.BinReader.MetaReadInt32();
                // A name length past the section end stops loading; entries read so far are kept.
                if (size > end - this.BinReader.Position)
                {
                    break;
                }
                if (size > 0)
                {
                    byte[] data = this.BinReader.ReadBytes(size);
                    logEntry.Component = Encoding.UTF8.GetString(data, 0, data.Length);
                }
                // Only the high-resolution format carries a 64-bit timestamp; every other format
                // byte is followed by 32 bits.
                TimeStampFormats timeStampFormat = (TimeStampFormats)this.BinReader.ReadByte();
                if (timeStampFormat == TimeStampFormats.TimestampHighRes)
                {
                    logEntry.SetTimeStamp(this.BinReader.MetaReadUInt64(), timeStampFormat);
                }
                else
                {
                    logEntry.SetTimeStamp(this.BinReader.MetaReadUInt32(), timeStampFormat);
                }
                size = this.BinReader.MetaReadInt32();
                if (size < 0 || size > end - this.BinReader.Position)
                {
                    break;
                }
                byte[] data2 = this.BinReader.ReadBytes(size);
                logEntry.Info = Encoding.UTF8.GetString(data2, 0, data2.Length);

                _logEntries.Add(logEntry);
            }

            // Entries are stored in reverse of their order in the dump.
            _logEntries.Reverse();
        }

        internal IImportedLoggerEntries[] LoggerEntries { get { return _logEntries.ToArray(); } }

        private LList<IImportedLoggerEntries> _logEntries = new LList<IImportedLoggerEntries>();
    }

    /// <summary>
    /// Implements the abstract representation of osolate logger entries as IImportedLoggerEntries.
    /// </summary>
    internal class LoggerEntries : IImportedLoggerEntries
    {
        public LoggerEntries()
        {
        }

        /// <summary>
        /// corrects the timestamp/time in case of 32bit, or, 64bit(high resolution timestamp)responses.
        /// format - dd.mm.yyyy hh:mm:ss
        /// </summary>
        /// <param name="timeStamp">the timestamp</param>
        public void SetTimeStamp(UInt64 timeStamp, TimeStampFormats tfTime)
        {
            // Timestamps are offsets from the Unix epoch 1970-01-01.
            DateTime dtTemp = new DateTime(1970, 1, 1, 0, 0, 0);
            switch (tfTime)
            {
                case TimeStampFormats.TimestampUTC:
                    // An out-of-range value makes AddSeconds throw; the catch keeps the last valid
                    // date and finally still formats it, so the epoch is shown when the add fails.
                    try
                    {
                        dtTemp = dtTemp.AddSeconds(timeStamp);
                        dtTemp = dtTemp.ToLocalTime();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // "yyy" prints the year with at least three digits, so four-digit years
                        // appear in full.
                        _timeStamp = dtTemp.ToString("dd.MM.yyy HH:mm:ss");
                    }
                    break;
                case TimeStampFormats.TimestampHighRes:
                    try
                    {
                        // High-resolution timestamps count milliseconds, e.g. 1500 is 1970-01-01
                        // 00:00:01.500 before local conversion.
                        dtTemp = dtTemp.AddMilliseconds(Convert.ToDouble(timeStamp));
                        dtTemp = dtTemp.ToLocalTime();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        _timeStamp = dtTemp.ToString("dd.MM.yyy HH:mm:ss.fff");
                    }
                    break;
                case TimeStampFormats.TimestampUs:
                    // Relative formats keep the raw count with a unit, e.g. 250 becomes "250 us".
                    _timeStamp = string.Format("{0}{1}", timeStamp, " us");
                    break;
                case TimeStampFormats.TimestampMs:
                    _timeStamp = string.Format("{0}{1}", timeStamp, " ms");
                    break;
                case TimeStampFormats.TimestampNs:
                    _timeStamp = string.Format("{0}{1}", timeStamp, " ns");
                    break;
            }
            // The raw value is kept for every format, including ones not listed above.
            _timestampTick = timeStamp;
        }

        public string TimeStamp
        {
            get { return _timeStamp; }
        }

        public uint EntryHandle { get { return 0; } }

        /// <summary>the component id</summary>
        public uint CmpID { get { return _cmpId; } set { _cmpId = value; } }

        /// <summary>
        /// the severity. In the Runtime the severrity is a 32-bit value,
        /// from which on the the lower 16-bit part is used.
        /// converts the uint severity of he runtime to LogSeverity enum
        /// it's in weak contrary to other severity converter function, cause they devide the severity by 1000000
        /// </summary>
        /// <param name="value">the severity value from the log msg Header</param>
        public void SetSeverity(uint value)
        {
            // Only the lower 16 bits select the severity; unknown values leave the previous
            // severity in place.
            switch ((RuntimeLogSeverity)(value & 0xFFFF))
            {
                case RuntimeLogSeverity.SEVERITY_ERROR:
                    _severity = LogSeverity.Error;
                    break;
                case RuntimeLogSeverity.SEVERITY_EXCEPTION:
                    _severity = LogSeverity.Exception;
                    break;
                case RuntimeLogSeverity.SEVERITY_INFO:
                    _severity = LogSeverity.Info;
                    break;
                case RuntimeLogSeverity.SEVERITY_WARNING:
                    _severity = LogSeverity.Warning;
                    break;
                case RuntimeLogSeverity.SEVERITY_DEBUG:
                    _severity = LogSeverity.Log;    // Dirty hack to show "Debug", "SEVERITY_LOGGING_ERROR" and "SEVERITY_LOGGING_ERROR" messages in "Logger" widget!
                    break;
                case RuntimeLogSeverity.SEVERITY_LOGGING_ERROR:
                    _severity = LogSeverity.Debug;  // Dirty hack to show "Debug", "SEVERITY_LOGGING_ERROR" and "SEVERITY_LOGGING_ERROR" messages in "Logger" widget!
                    break;
            }
        }

        public uint ErrorID { get { return 0; } }
        public uint InfoID { get { return 0; } }

        public string Info
        {
            get
            {
                return _info;
            }
            set
            {
                // Removes every non-greedy "<...>" run, so text like "a<b>c" becomes "ac"; a null
                // value would throw here.
                _info = RemoveXMLTags(value);
            }
        }

        /// <summary> the component name, converted to the strings used in the display configuration 
        /// - It can be empty (e.g. a component that has none
        /// - It can contain filtering information(e.g. PLCHandler which has different names </summary>
        public string Component
        {
            get
            {
                // Without a name the component is shown as its id in hex, e.g. 0x1F gives "<1F>".
                if (string.IsNullOrEmpty(_stCmpName))
                    return String.Format("<{0:X}>", CmpID);

                return _stCmpName;
            }
            set
            {
                _stCmpName = value;
            }
        }

        /// <summary>the severity. 
        /// In the Runtime the severity is a 32Bit value, from which on the the lower 16-Bit part is used </summary>
        public LogSeverity Severity
        {
            get
            {
                return _severity;
            }
        }


        private string RemoveXMLTags(string logEntry)
        {
            return s_xmlRegex.Replace(logEntry, string.Empty);
        }

        private uint _cmpId;
        private string _stCmpName = String.Empty;

        private string _timeStamp = String.Empty;
        private ulong _timestampTick;
        private string _info = String.Empty;
        private LogSeverity _severity;

        private static System.Text.RegularExpressions.Regex s_xmlRegex = new System.Text.RegularExpressions.Regex("<.*?>", System.Text.RegularExpressions.RegexOptions.Compiled);
    }
}
