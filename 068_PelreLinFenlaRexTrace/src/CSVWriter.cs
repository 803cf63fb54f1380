/*
 * Writes batches of trace samples to CSV files and starts a new timestamped file when a
 * sample-count or size limit is reached. ExportToCSVAsync is the entry point: it decides whether
 * to roll over, checks the folder and free disk space, writes a settings header for each new file
 * and appends numbered rows. Row numbers and file sequence numbers run on across files until
 * Reset. Warnings about a missing folder or low disk are shown once, until OnOutputPathChanged
 * clears them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Trace.Itf;
using PelreLin.FenlaRex.Trace.Resources;

namespace PelreLin.FenlaRex.Trace
{
    class CSVWriter
    {
        /// <summary>
        /// Static, so the row counters of every writer instance are updated under one shared lock.
        /// </summary>
        private static readonly object _saverLocker = new object();

        public CSVWriter(string packetName, DiskSpaceChecker diskSpaceChecker)
        {
            PacketName = packetName;
            DiskSpaceChecker = diskSpaceChecker;
            // Reset also derives the file name; OutputPath is still null here, so CSVFileName
            // starts empty and the first export builds it.
            Reset();
        }

        /// <summary>
        /// Second resolution, giving names shaped like PacketName_yyyy_MM_dd_HH_mm_ss.csv.
        /// </summary>
        private string CurrentDateTimeText => DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");

        private string PacketName { get; }

        /// <summary>
        /// Running row number written in the first column; it starts at 1 and continues across
        /// files.
        /// </summary>
        private ulong Index { get; set; }

        private ulong FileSeq { get; set; }

        /// <summary>
        /// Rows written to the current file, compared against SamplePerFile for rollover; cleared
        /// when a new file is created.
        /// </summary>
        private int SampleInFileCount { get; set; }

        private string CSVFileName { get; set; }

        internal string OutputPath { get; set; }

        private DiskSpaceChecker DiskSpaceChecker { get; }

        private bool IsOutputFolderNotExistsMsgShown { get; set; }

        private bool IsFreeDiskNotEnoughMsgShown { get; set; }
        private bool IsStopped { get; set; }

        /// <summary>
        /// A blank path clears CSVFileName without touching OutputPath, so the next export tries to
        /// build the name again.
        /// </summary>
        internal void GenerateOutputFileName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                CSVFileName = string.Empty;
                return;
            }

            OutputPath = string.Copy(path);
            var fileName = PacketName + "_" + CurrentDateTimeText + ".csv";
            CSVFileName = Path.Combine(OutputPath, fileName);
        }

        internal async Task ExportToCSVAsync(IAutoSaveTraceConfigObject autoSaveTraceConfigObject, string[] varNames, System.Collections.Generic.IList<string[]> traceData)
        {
            // An empty name means the first export or a blank path, so a name is built without a
            // disk check. Otherwise the file may have hit its limit, and only then is free space
            // checked; a failed check drops this batch.
            if (string.IsNullOrWhiteSpace(CSVFileName))
            {
                GenerateOutputFileName(autoSaveTraceConfigObject.OutputPath);
            }
            else if (HasToWriteNewFile(autoSaveTraceConfigObject))
            {
                GenerateOutputFileName(autoSaveTraceConfigObject.OutputPath);
                if (!IsAbleToSaveCSVFile(autoSaveTraceConfigObject))
                {
                    return;
                }
            }

            // A missing folder drops the batch, and the warning is raised only once until the
            // output path changes.
            if (!Directory.Exists(OutputPath))
            {
                if (!IsOutputFolderNotExistsMsgShown)
                {
                    APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory,
                        APEnvironment.MessageFactory.Create(Severity.Warning,
                            string.Format(Resource.TRACE_AUTO_SAVE_OUTPUT_PATH_NOT_EXIST_MSG,
                                autoSaveTraceConfigObject.OutputPath), Guid.Empty));
                    IsOutputFolderNotExistsMsgShown = true;
                }

                return;
            }

            var strBuilder = new StringBuilder();
            var fileExists = File.Exists(CSVFileName);
            // A new file gets the settings header, the Index column title and the variable names
            // before any rows, and its sample count restarts at 0.
            if (!fileExists)
            {
                SampleInFileCount = 0;
                strBuilder = GenerateFileHeader(autoSaveTraceConfigObject, strBuilder);
                strBuilder.Append(Resource.TRACE_CSV_HEADER_NAME_INDEX + ",");
                var varNamesHeader = GenerateTraceVarsColumnNames(varNames);
                strBuilder.Append(varNamesHeader);
                strBuilder.Append(Environment.NewLine);

            }

            strBuilder = GenerateCSVString(strBuilder, traceData);

            // Appends when the file already exists and creates it otherwise. GenerateCSVString
            // removed the final newline, so WriteLineAsync ends the batch with exactly one.
            using (var file = new StreamWriter(CSVFileName, fileExists, Encoding.UTF8))
            {
                await file.WriteLineAsync(strBuilder.ToString()).ConfigureAwait(false);
                await file.FlushAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns false whenever the checker reports too little space. Without overwrite, the
        /// writer is marked stopped and warns once; with overwrite, it only re-arms the warning.
        /// </summary>
        private bool IsAbleToSaveCSVFile(IAutoSaveTraceConfigObject autoSaveTraceConfigObject)
        {
            IsStopped = false;
            if (!DiskSpaceChecker.IsAbleToSaveCSVFile())
            {
                if (!autoSaveTraceConfigObject.IsOverWrite)
                {
                    IsStopped = true;
                    if (!IsFreeDiskNotEnoughMsgShown)
                    {
                        APEnvironment.MsgStorage.AddMessage(APEnvironment.DevicesMsgCategory,
                            APEnvironment.MessageFactory.Create(Severity.Warning,
                                string.Format(Resource.TRACE_REACH_DISK_FREE_SIZE_LIMIT_STOP_SAVING,
                                    autoSaveTraceConfigObject.FreeSizeLimit), Guid.Empty));
                        IsFreeDiskNotEnoughMsgShown = true;
                    }
                }
                else
                {
                    IsFreeDiskNotEnoughMsgShown = false;
                }

                return false;
            }

            return true;
        }

        internal void OnOutputPathChanged(string outputPath)
        {
            IsOutputFolderNotExistsMsgShown = false;
            IsFreeDiskNotEnoughMsgShown = false;

            GenerateOutputFileName(outputPath);
        }

        /// <summary>
        /// In sample mode with SamplePerFile 100, the export after the file reaches 100 rows starts
        /// a new file. In size mode, 2,500,000 bytes is 2.5, so SizePerFile 2 rolls over. When
        /// there is no file yet, a stopped writer in stop-saving mode also returns true, so disk
        /// space is checked again.
        /// </summary>
        private bool HasToWriteNewFile(IAutoSaveTraceConfigObject autoSaveTraceConfigObject)
        {
            if (autoSaveTraceConfigObject.IsSamperPerFile)
            {
                return SampleInFileCount >= autoSaveTraceConfigObject.SamplePerFile;
            }

            var fileInfo = new FileInfo(CSVFileName);
            if (fileInfo.Exists)
            {
                return (fileInfo.Length / 1000.00 / 1000.00) >= autoSaveTraceConfigObject.SizePerFile;
            }

            if (!autoSaveTraceConfigObject.IsOverWrite && IsStopped)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Restarts row numbering at 1 and the file sequence at 0, and builds a fresh file name
        /// from the current OutputPath.
        /// </summary>
        internal void Reset()
        {
            Index = 1;
            FileSeq = 0;
            SampleInFileCount = 0;
            GenerateOutputFileName(OutputPath);
        }

        private StringBuilder GenerateFileHeader(IAutoSaveTraceConfigObject autoSaveTraceConfigObject, StringBuilder strBuilder)
        {
            strBuilder = GenerateCDSAdvancedTraceSettings(autoSaveTraceConfigObject.CDSAdvancedTraceSettings, strBuilder);
            strBuilder.Append(Environment.NewLine);
            strBuilder = GenerateDIATraceSettings(autoSaveTraceConfigObject, strBuilder);
            strBuilder.Append(Environment.NewLine);
            // FileSeq counts the files headed since Reset, so the first header shows 1.
            FileSeq++;
            strBuilder.Append($"{Resource.TRACE_CSV_FILE_SEQ},{FileSeq}");
            strBuilder.Append(Environment.NewLine);
            strBuilder.Append(Environment.NewLine);
            return strBuilder;
        }

        private StringBuilder GenerateCDSAdvancedTraceSettings(System.Collections.Generic.IList<string[]> cdsAdvancedTraceSettings, StringBuilder strBuilder)
        {
            if (cdsAdvancedTraceSettings == null)
            {
                return strBuilder;
            }

            foreach (var advSetting in cdsAdvancedTraceSettings)
            {
                strBuilder.Append(ConvertArrayToLine(advSetting));
                strBuilder.Append(Environment.NewLine);
            }

            return strBuilder;
        }

        private StringBuilder GenerateDIATraceSettings(IAutoSaveTraceConfigObject autoSaveTraceConfigObject, StringBuilder strBuilder)
        {
            //Output path
            strBuilder.Append(Resource.TRACE_AUTO_TARGET_DIRECTORY + "," + autoSaveTraceConfigObject.OutputPath);
            strBuilder.Append(Environment.NewLine);
            //OutputPath

            //Sample or File size
            if (autoSaveTraceConfigObject.IsSamperPerFile)
            {
                strBuilder.Append($"{Resource.TRACE_AUTO_SAVE_SAMPLE_PER_FILE},{autoSaveTraceConfigObject.SamplePerFile}");
            }
            else
            {
                strBuilder.Append($"{Resource.TRACE_AUTO_SAVE_SIZE_PER_FILE},{autoSaveTraceConfigObject.SizePerFile},{Resource.TRACE_AUTO_SAVE_SIZE_PER_FILE_UNIT}");
            }

            strBuilder.Append(Environment.NewLine);
            //Sample or File size

            //Free Disk Size Limit
            strBuilder.Append($"{Resource.TRACE_AUTO_SAVE_DISK_FREE_SIZE_LIMIT},{autoSaveTraceConfigObject.FreeSizeLimit},");
            strBuilder.Append(Resource.TRACE_AUTO_SAVE_DISK_FREE_SIZE_UNIT + ",");
            if (autoSaveTraceConfigObject.IsOverWrite)
            {
                strBuilder.Append(Resource.TRACE_AUTO_SAVE_DISK_OVERWRITE ?? "");
            }
            else
            {
                strBuilder.Append(Resource.TRACE_AUTO_SAVE_DISK_STOP_SAVING ?? "");
            }
            strBuilder.Append(Environment.NewLine);
            //Free Disk Size Limit
            return strBuilder;
        }

        /// <summary>
        /// Only one trailing comma is dropped, e.g. {"a","b",""} gives "a,b" but {"a","",""} gives
        /// "a,".
        /// </summary>
        private string ConvertArrayToLine(string[] array)
        {
            var strLine = string.Join(",", array);
            if (strLine.EndsWith(","))
            {
                strLine = strLine.Remove(strLine.Length - 1, 1);
            }

            return strLine;
        }

        private string GenerateTraceVarsColumnNames(string[] varNames)
        {
            return ConvertArrayToLine(varNames);
        }

        private StringBuilder GenerateCSVString(StringBuilder strBuilder, System.Collections.Generic.IList<string[]> traceData)
        {
            // Holds the shared lock while Index and SampleInFileCount advance, and an empty batch
            // returns the builder unchanged. Each row is Index, a comma and the joined values. The
            // last newline is removed so that the caller's WriteLineAsync supplies it.
            lock (_saverLocker)
            {
                if (!traceData.Any())
                {
                    return strBuilder;
                }

                var currentLine = Environment.NewLine;
                foreach (var data in traceData)
                {
                    strBuilder.Append($"{Index},");
                    strBuilder.Append(ConvertArrayToLine(data));
                    strBuilder.Append(currentLine);
                    Index = Index + 1;
                    SampleInFileCount = SampleInFileCount + 1;
                }
                strBuilder.Remove(strBuilder.Length - currentLine.Length, currentLine.Length);

                return strBuilder;
            }
        }
    }
}
