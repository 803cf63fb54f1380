/*
 * Describes one named entry point of the script environment: the object or attribute behind it,
 * its kind, and its CLR type. Construction registers the instance with Root, whose processing loop
 * later calls ProcessElement to turn the stored type into a type id. EntryPointValue starts at the
 * shared sentinel, so the JSON omits it until a value is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    public class EntryPointImpl : Element
    {
        public override string Name { get; }
        public EntryPointKind Kind { get; }
        internal object Instance;
        internal Type _effectiveType;

        const string UNINITIALIZED = Root.NULL_SENTINEL;
        private object _entryPointValue = UNINITIALIZED;

        public EntryPointImpl(Root root, object instance, EntryPointKind kind, string name, Type effectiveType) : base(root, "EntryPoints:" + name, effectiveType)
        {
            Instance = instance;
            Kind = kind;
            Name = name;
            _effectiveType = effectiveType;
            this.Root.RegisterForProcessing(this);
        }

        public static EntryPointImpl Create(Root root, object instance, EntryPointKind kind, string name, Type effectiveType)
        {
            var result = new EntryPointImpl(root, instance, kind, name, effectiveType);
            // An object whose ToString just returns its type's full name, as the default
            // Object.ToString does, carries no useful value, so it is not recorded.
            if (instance != null)
            {
                string strInstance = instance.ToString();
                string strType = instance.GetType().FullName;
                if (strInstance != strType)
                    result.EntryPointValue = instance;
            }
            return result;
        }

        [JsonProperty]
        public string EffectiveType { get; private set; }

        internal override void ProcessElement()
        {
            this.EffectiveType = Root.CheckTypeAndGetId(_effectiveType);
        }
        
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<string> ExposedInterfaces { get; internal set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(UNINITIALIZED)]
        public object EntryPointValue
        {
            get { return _entryPointValue; }
            // Setting DBNull.Value is how a real null gets stored. That null differs from the
            // sentinel default, so it is written to the JSON, while an untouched value is omitted.
            internal set
            {
                if (value == System.DBNull.Value)
                {
                    _entryPointValue = null;
                    return;
                }
                _entryPointValue = value;
            }
        }
    }
}
