// Written for this build: part of the script driver (part 234) that its callers use but that was not shipped.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.SubversionIntegration;
using PELTELOR.ElreVia.SubversionIntegration.ScriptDriver;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    /// <summary>One revision of a log as scripts read it (get_log).</summary>
    internal sealed class LogInfo : ILogInfo
    {
        readonly ISvnLogInfo _info;

        internal LogInfo(ISvnLogInfo info)
        {
            _info = info;
        }

        public Uri url => _info.LogOrigin;

        public string author => _info.Author;

        public string message => _info.LogMessage;

        public long revision => _info.Revision;

        public DateTime time => _info.Time;

        public IList<IChangeItem> changes => (_info.ChangedPaths ?? new ISvnChangeItem[0]).Select(c => (IChangeItem)new ChangeItem(c, _info.LogOrigin)).ToList();

        public IDictionary<object, object> properties
        {
            get
            {
                IDictionary<object, object> result = APEnvironment.ScriptEngine.CreatePythonDictionary();
                if (_info.RevisionProperties != null)
                    foreach (var pair in _info.RevisionProperties.Properties)
                        result[pair.Key] = pair.Value.StringValue;
                return result;
            }
        }

        sealed class ChangeItem : IChangeItem
        {
            readonly ISvnChangeItem _item;
            readonly Uri _origin;

            internal ChangeItem(ISvnChangeItem item, Uri origin)
            {
                _item = item;
                _origin = origin;
            }

            public string path => _item.Path;

            public Uri url => _origin == null ? null : new Uri(_origin, _item.Path.TrimStart('/'));

            public SvnChangeAction action => _item.Action;

            public string copy_from_path => _item.CopyFromPath;

            public long copy_from_revision => _item.CopyFromRevision;
        }
    }
}
