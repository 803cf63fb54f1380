// Stand-in of the host's script engine plug-in (type IronPythonScriptEngine): a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IronPython.Runtime;
using IronPython.Runtime.Types;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>The script engine of the stand-in host: executors that run Python with IronPython.</summary>
    [TypeGuid("{5B0C7E3A-9D41-4F6B-8A2E-1C7D3F90B6A4}")]
    [SystemInterface("PELTELOR.ElreVia.ScriptEngine.IScriptEngine2")]
    public class IronPythonScriptEngine : IScriptEngine2
    {
        /// <summary>The coding marker of PEP 263 (first or second line).</summary>
        static readonly Regex s_codingMarker = new Regex(@"^[ \t\f]*#.*?coding[:=][ \t]*([-\w.]+)");

        List<IScriptDriver> _scriptDrivers;

        public IScriptExecutor2 CreateScriptExecutor(IDictionary<string, object> overrides)
        {
            return new IronPythonScriptExecutor(this, overrides);
        }

        /// <summary>The script drivers of the loaded plug-ins, each created once.</summary>
        internal IEnumerable<IScriptDriver> ScriptDrivers
        {
            get
            {
                if (_scriptDrivers == null)
                    _scriptDrivers = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IScriptDriver).FullName)
                        .Select(guid => ComponentManager.Singleton.CreateInstance<IScriptDriver>(guid)).ToList();
                return _scriptDrivers;
            }
        }

        public Encoding ParseEncodingMarkers(string stSource, Encoding defaultEncoding)
        {
            foreach (string stLine in (stSource ?? "").Split('\n').Take(2))
            {
                Match match = s_codingMarker.Match(stLine);
                if (!match.Success)
                    continue;
                try
                {
                    return Encoding.GetEncoding(match.Groups[1].Value);
                }
                catch (ArgumentException)
                {
                    return defaultEncoding;
                }
            }
            return defaultEncoding;
        }

        public Encoding ParseEncodingMarkers(Stream stream, Encoding defaultEncoding)
        {
            long lPosition = stream.Position;
            var buffer = new byte[1024];
            int nRead = stream.Read(buffer, 0, buffer.Length);
            stream.Position = lPosition;
            return ParseEncodingMarkers(Encoding.ASCII.GetString(buffer, 0, nRead), defaultEncoding);
        }

        public object PrepareType(Type type)
        {
            return DynamicHelpers.GetPythonTypeFromType(type);
        }

        public IDictionary<object, object> CreatePythonDictionary()
        {
            return new PythonDictionary();
        }

        public IList<object> CreatePythonTuple(params object[] items)
        {
            return new PythonTuple(items);
        }

        public IList<object> CreatePythonTuple(IEnumerable<object> items)
        {
            return new PythonTuple(items.ToArray());
        }

        public IList<object> CreatePythonList()
        {
            return new PythonList();
        }

        public IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : IBaseObject<T>
        {
            return new ExtendedObject<T>(baseObject, ObjectExtenders);
        }

        public bool ParseSlice(object value, out object start, out object end, out object step)
        {
            var slice = value as Slice;
            start = slice?.start;
            end = slice?.stop;
            step = slice?.step;
            return slice != null;
        }

        List<IObjectExtender> _objectExtenders;

        /// <summary>The object extenders of the loaded plug-ins, each created once.</summary>
        internal IEnumerable<IObjectExtender> ObjectExtenders
        {
            get
            {
                if (_objectExtenders == null)
                    _objectExtenders = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IObjectExtender).FullName)
                        .Select(guid => ComponentManager.Singleton.CreateInstance<IObjectExtender>(guid)).ToList();
                return _objectExtenders;
            }
        }
    }
}
