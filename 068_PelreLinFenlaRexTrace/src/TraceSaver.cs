/*
 * Buffers trace samples from a set of signals into rows keyed by timestamp, one string column per
 * variable, and hands complete rows to a CSV writer. StoreTraceVariableData reads each signal's
 * buffered chunks by reflection and rebuilds the column layout when the set of variable names
 * changes. It creates new rows only for timestamps after LastNewestTimeStamp and up to the
 * smallest newest timestamp among the signals. ExportCurrentData drains complete rows in timestamp
 * order to CSVWriter; storing and saving share one lock.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Trace.Itf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Trace
{
    internal class TraceSaver : ITraceSaver
    {
        /// <summary>
        /// Column slot and optional value formatter for one variable; the index is the position of
        /// that variable's value in each row array.
        /// </summary>
        internal class TraceSignal
        {
            internal TraceSignal(int csvHeaderIndex,Func<double,string> func)
            {
                this.CSVHeaderIndex = csvHeaderIndex; 
                this.ValueConvertFunc = func;
            }

            internal Int32 CSVHeaderIndex { get; }

            internal Func<double, string> ValueConvertFunc { get; }
        }

        /// <summary>
        /// Counts every buffered row, including rows that still have blank cells and would be
        /// skipped on export.
        /// </summary>
        public UInt32 DataCount { get { return (UInt32)TraceData.Keys.Count; } }

        public Dictionary<UInt64, String[]> TraceData { get; private set; }

        private IAutoSaveTraceConfigObject AutoSaveTraceConfigObject
        {
            get;
            set;
        }

        private SignalValuesConverter SignalValuesConverter { get; } 

        private CSVWriter CSVWriter
        {
            get;
        }

        private DiskSpaceChecker DiskSpaceChecker
        {
            get;
        }

        /// <summary>
        /// Upper bound of the already accepted window; only samples newer than this can create or
        /// overwrite row cells.
        /// </summary>
        private UInt64 LastNewestTimeStamp
        {
            get;
            set;
        }

        /// <summary>
        /// Variable names seen on the last store, kept to detect a change in the set of signals.
        /// </summary>
        private List<String> CurrentVariableNames { get; set; }

        private IDictionary<String, TraceSignal> TraceVarInfo { get; set; }

        private readonly object _locker = new object();

        /// <summary>
        /// ctor
        /// </summary>
        internal TraceSaver(String packetName,IAutoSaveTraceConfigObject autoSaveTraceConfigObject, SignalValuesConverter signalValuesConverter)
        {
            this.AutoSaveTraceConfigObject = autoSaveTraceConfigObject;
            this.SignalValuesConverter = signalValuesConverter;

            this.DiskSpaceChecker = new DiskSpaceChecker(packetName);
            this.DiskSpaceChecker.SetAutoSaveTraceConfigObject(this.AutoSaveTraceConfigObject);

            // The writer gets the same DiskSpaceChecker, so ConfigChanged updates the config that
            // both of them use.
            this.CSVWriter = new CSVWriter(packetName, this.DiskSpaceChecker);

            // Starts with an empty layout and a zero timestamp, so the first store rebuilds the
            // columns because the name count differs from zero.
            Reset(0);
        }

        public void Reset(UInt64 maxTimestamp)
        {
            LastNewestTimeStamp = maxTimestamp;
            TraceVarInfo = new Dictionary<string, TraceSignal>();
            TraceData = new Dictionary<UInt64, String[]>();
            CurrentVariableNames = new List<string>();
        }

        public void ResetCSVWriter()
        {
            CSVWriter.Reset();
        }

        public void ConfigChanged(IAutoSaveTraceConfigObject autoSaveTraceConfigObject)
        {
            // The current config is dereferenced here, so it must be non-null when this method is
            // called; configs for another trace object are ignored.
            if (!this.AutoSaveTraceConfigObject.TraceObjectGuid.Equals(autoSaveTraceConfigObject.TraceObjectGuid))
            {
                // 如果非同一个项目，直接return
                return;
            }

            if (this.AutoSaveTraceConfigObject != null)
            {
                // The writer is told of the new path when the current path is blank or the new path
                // differs, ignoring case, from the writer's path.
                if (string.IsNullOrWhiteSpace(this.AutoSaveTraceConfigObject.OutputPath) || !string.Equals(autoSaveTraceConfigObject.OutputPath, this.CSVWriter.OutputPath, StringComparison.OrdinalIgnoreCase))
                {
                    this.CSVWriter.OnOutputPathChanged(autoSaveTraceConfigObject.OutputPath);
                }
            }

            this.AutoSaveTraceConfigObject = autoSaveTraceConfigObject;
            // The checker is given the new config after the writer's path has been compared
            // against the old one.
            this.DiskSpaceChecker.SetAutoSaveTraceConfigObject(this.AutoSaveTraceConfigObject);
        }

        /// <summary>
        /// 存储讯号值到缓存
        /// </summary>
        /// <param name="signals"></param>
        public void StoreTraceVariableData(IList signals)
        {
            lock (_locker)
            {
                try
                {
                    // curNewestTimeStamp is the minimum newest timestamp across signals, or
                    // ulong.MaxValue when none could be read.
                    var names = GetVariableNamesFromSignals(signals,out ulong curNewestTimeStamp);
                    if (!names.Any())
                        return;

                    // A changed name set reassigns column indices, but rows already in TraceData
                    // keep their old length and layout.
                    if (CheckTraceVariableChanged(names))
                    {
                        // 需要重新产生讯号变化
                        GenerateTraceVarInfo(names);
                    }

                    for (int i = 0; i < signals.Count; i++)
                    {
                        object sig = signals[i];
           
                        string varName = Reflection.GetProperty(sig, "VariableName").ToString();
                        
                        // Each signal's samples are read from Buffer.m_store.m_chunks, a list of
                        // chunks that are each a list of samples; if any link in this chain fails,
                        // the outer catch ends the whole call.
                        IList chunks = (IList)Reflection.GetPrivateFieldValue(Reflection.GetPrivateFieldValue(Reflection.GetProperty(sig, "Buffer"), "m_store"), "m_chunks");

                        for (int j = 0; j < chunks.Count; j++)
                        {
                            IList chunk = chunks[j] as IList;
                            // Only the first signal in the list may create new rows, so its
                            // timestamps decide which rows exist.
                            HandleSamplesInChunk(chunk,  varName, i == 0, curNewestTimeStamp);
                        }
                    }

                    // Skipped when an exception has escaped, so a failed call leaves the window
                    // unchanged for the next call.
                    if (curNewestTimeStamp != ulong.MaxValue)
                        LastNewestTimeStamp = curNewestTimeStamp;
                }
                catch (Exception)
                {
                    // Suppress any exception
                }
            }
        }

        private void HandleSamplesInChunk(IList chunk, string varName, bool isFirstVar, ulong curNewestTimeStamp)
        {
            for (int k = 0; k < chunk.Count; k++)
            {
                object sample = chunk[k];
                AddTimeStampAndValue(sample, isFirstVar, varName, curNewestTimeStamp);
            }
        }

        private void AddTimeStampAndValue(object sample, bool isFirstVar, string varName, ulong curNewestTimeStamp)
        {
            UInt64 timeStamp = (UInt64)Reflection.GetProperty(sample, "TimeStamp");
            // Fills a blank cell of an existing row even outside the accepted window, so a late
            // signal can complete a row started earlier.
            if (TraceData.ContainsKey(timeStamp) && string.IsNullOrWhiteSpace(TraceData[timeStamp][TraceVarInfo[varName].CSVHeaderIndex]))
            {
                object traceValueRawData = Reflection.GetProperty(sample, "Value");

                // When a formatter exists, the raw value is unboxed as double; any other boxed
                // type throws InvalidCastException, which the outer catch absorbs.
                string strValue = TraceVarInfo[varName].ValueConvertFunc == null ? traceValueRawData.ToString() : TraceVarInfo[varName].ValueConvertFunc((double)traceValueRawData);
                TraceData[timeStamp][TraceVarInfo[varName].CSVHeaderIndex] = strValue;
                return;
            }

            // Example: with LastNewestTimeStamp 100 and curNewestTimeStamp 150, a sample at 120
            // passes, while samples at 100 or 160 are dropped.
            if (LastNewestTimeStamp >= timeStamp || curNewestTimeStamp < timeStamp)
                return;

            if (!TraceData.ContainsKey(timeStamp))
            {
                // Samples from a later signal whose timestamp has no row are dropped instead of
                // starting an incomplete row.
                if (!isFirstVar)
                    return;

                // The row is sized to the number of distinct names, which can be less than the
                // signal count when names repeat.
                string[] strSlot = new string[TraceVarInfo.Count];
                TraceData.Add(timeStamp, strSlot);
            }                   

            object traceValue = Reflection.GetProperty(sample, "Value");

            string varValue = TraceVarInfo[varName].ValueConvertFunc == null ? traceValue.ToString() : TraceVarInfo[varName].ValueConvertFunc((double)traceValue);

            // Within the window this overwrites a cell that already has a value.
            TraceData[timeStamp][TraceVarInfo[varName].CSVHeaderIndex] = varValue;
        }

        private static List<string> GetVariableNamesFromSignals(IList signals, out ulong curNewestTimeStamp)
        {
            curNewestTimeStamp = ulong.MaxValue;
            List<string> curVarNames = new List<string>();
            foreach (var item in signals)
            {
                string varName = Reflection.GetProperty(item, "VariableName").ToString();
                curVarNames.Add(varName);

                // A signal whose NewestTimeStamp throws ArgumentOutOfRangeException does not limit
                // the window, but its name is still kept.
                try
                {
                    object buffer = Reflection.GetProperty(item, "Buffer");

                    ulong newestTimeStamp = (ulong)Reflection.GetProperty(buffer, "NewestTimeStamp");
                    if (curNewestTimeStamp > newestTimeStamp)
                        curNewestTimeStamp = newestTimeStamp;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }

            return curVarNames;
        }

        /// <summary>
        /// 检查讯号是否有变化
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        private bool CheckTraceVariableChanged(List<string> names)
        {
            // Compares sets, ignoring order: old [A,B] and new [B,A] give false, so the indices
            // stay as they are. Duplicate names count toward the length check.
            if (CurrentVariableNames == null || CurrentVariableNames.Count != names.Count ||
                CurrentVariableNames.Any(n => !names.Contains(n)) || // 数内是否有那些不在新的讯号中
                !names.Any(n => CurrentVariableNames.Contains(n)))  // 讯号list中有那些不在数内， CurrentVariableNames是数内的，names是讯号list
            {
                CurrentVariableNames = names;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 产生讯号顺序和csv的抬头
        /// </summary>
        /// <param name="names"></param>
        private void GenerateTraceVarInfo(List<string> names)
        {
            int i = 0;

            // Indices follow first appearance in names; for [A,B,A], A gets 0 and B gets 1.
            TraceVarInfo = new Dictionary<string, TraceSignal>();

            foreach (string name in names)
            {
                if (!TraceVarInfo.ContainsKey(name))
                {
                    Func<double, string> func = this.SignalValuesConverter.GetSignalValuesConvertFunc(name);
                    this.TraceVarInfo.Add(name, new TraceSignal(i,func));
                    i++;
                }
            }
        }

        /// <summary>
        /// 存储到csv文件
        /// </summary>
        /// <param name="dataCount">存储个数， 如果等于uint.maxvalue， 则不限制个数，但不能超过disk限制</param>
        /// <param name="resetTimeStamp">重置时间戳</param>
        public void ExportCurrentData(uint dataCount, bool resetTimeStamp)
        {
            Save(dataCount, TraceData);

            // Zero reopens the window, so later stores accept any sample timestamp above zero
            // again.
            if (resetTimeStamp)
                this.LastNewestTimeStamp = 0;
        }

        private void Save(uint dataCount, Dictionary<UInt64, string[]> traceData)
        {
            lock (_locker)
            {
                var targetData = GetTargetData(dataCount, traceData);

                if (targetData.Any())
                {
                    // The rows passed here have already been removed from TraceData.
                    this.CSVWriter.ExportToCSVAsync(this.AutoSaveTraceConfigObject, TraceVarInfo.Keys.ToArray(), targetData);
                }
            }
        }

        private IList<string[]> GetTargetData(uint dataCount, Dictionary<UInt64, string[]> traceData)
        {
            List<String[]> targetData = new List<String[]>();

            if (!traceData.Any())
                return targetData;

            List<UInt64> keys = traceData.Keys.ToList();
            // The keys are sorted ascending, so the oldest rows are taken first.
            keys.Sort();

            return GetTargetData(dataCount, traceData, keys);
        }

        private static IList<string[]> GetTargetData(uint dataCount, IDictionary<UInt64, String[]> traceData, IList<UInt64> keys)
        {
            IList<string[]> targetData = new List<String[]>();

            foreach (var timeStamp in keys)
            {
                String[] item;
                if (traceData.TryGetValue(timeStamp, out item))
                {
                    // A row with any blank cell is removed and discarded as soon as the scan
                    // reaches it, not kept for a later save.
                    if (item.Any(s => string.IsNullOrWhiteSpace(s)))
                    {
                        traceData.Remove(timeStamp);
                        continue;
                    }
                    targetData.Add(item);
                    traceData.Remove(timeStamp); // 取走时要删除掉
                    // Example: keys 10,20,30,40, with row 20 incomplete and dataCount 2, take 10,
                    // drop 20 and take 30; row 40 stays. With dataCount 0 or uint.MaxValue, the
                    // scan never stops early.
                    if (targetData.Count == dataCount)
                    {
                        break;
                    }
                }
            }

            return targetData;
        }

    }
}
