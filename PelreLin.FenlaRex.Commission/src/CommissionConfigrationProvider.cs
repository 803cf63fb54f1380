// Written for this build: the commissioning configuration, read from "CommissionConfiguration.json" in the program folder (a JSON
// list of CommissioningObjectConfiguration; install data of the product, not in the repository: without the file no device has a
// commissioning object). The file is read again when it changes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Commission
{
    internal class CommissionConfigrationProvider
    {
        internal const string FILE_NAME = "CommissionConfiguration.json";

        private static readonly CommissionConfigrationProvider s_instance = new CommissionConfigrationProvider();
        private readonly object _sync = new object();
        private List<CommissioningObjectConfiguration> _configuration = new List<CommissioningObjectConfiguration>();
        private DateTime _readTime = DateTime.MinValue;

        public static CommissionConfigrationProvider Instance()
        {
            return s_instance;
        }

        /// <summary>The file the configuration is read from (beside the plug-in).</summary>
        internal static string FilePath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(CommissionConfigrationProvider).Assembly.Location), FILE_NAME); }
        }

        public IEnumerable<CommissioningObjectConfiguration> CommissionConfiguration
        {
            get
            {
                lock (_sync)
                {
                    string path = FilePath;
                    DateTime writeTime = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                    if (writeTime != _readTime)
                    {
                        _configuration = writeTime == DateTime.MinValue
                            ? new List<CommissioningObjectConfiguration>()
                            : JsonConvert.DeserializeObject<List<CommissioningObjectConfiguration>>(File.ReadAllText(path)) ?? new List<CommissioningObjectConfiguration>();
                        _readTime = writeTime;
                    }
                    return _configuration.ToArray();
                }
            }
        }
    }
}
