// Stand-in of the host (IDE core) type OptionStorage: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The option storage of the stand-in host: one key tree per root, held in memory.</summary>
    [TypeGuid("{3F6C1B2E-94A7-4D58-B0E3-7A2D5C8E1F49}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Options.IOptionStorage")]
    public class OptionStorage : IOptionStorage4
    {
        readonly Dictionary<OptionRoot, OptionKey> _roots = new Dictionary<OptionRoot, OptionKey>();

        /// <summary>Raised for every write of a value (the key and the value's name).</summary>
        public event OptionEventHandler OptionChanged;

        /// <summary>Raised when a sub key is created (the new key; no value name).</summary>
        public event OptionEventHandler OptionCreated;

        /// <summary>Raised when a sub key (the key deleted; no value name) or a value (its key and name) is deleted.</summary>
        public event OptionEventHandler OptionDeleted;

        public IOptionKey GetRootKey(OptionRoot root)
        {
            lock (_roots)
            {
                OptionKey key;
                if (!_roots.TryGetValue(root, out key))
                {
                    key = new OptionKey((stEvent, k, stValueName) => EventHandlerCalls.Raise(
                        stEvent == "OptionCreated" ? OptionCreated : stEvent == "OptionDeleted" ? OptionDeleted : OptionChanged,
                        stEvent, handler => handler(this, new OptionEventArgs(k, stValueName))));
                    _roots.Add(root, key);
                }
                return key;
            }
        }

        /// <summary>Writes the options of the root (in the stand-in's own binary layout).</summary>
        public void Save(OptionRoot root, System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);
            ((OptionKey)GetRootKey(root)).WriteTo(writer);
            writer.Flush();
        }

        /// <summary>Replaces the options of the root by those saved with <see cref="Save"/>.</summary>
        public void Load(OptionRoot root, System.IO.Stream stream)
        {
            ((OptionKey)GetRootKey(root)).ReadFrom(new System.IO.BinaryReader(stream));
        }

        /// <summary>Writes the root's options for <see cref="Import"/>: the root (as an Int32), then as <see cref="Save"/> does.</summary>
        public void Export(OptionRoot root, System.IO.Stream stream)
        {
            var writer = new System.IO.BinaryWriter(stream);
            writer.Write((int)root);
            writer.Flush();
            Save(root, stream);
        }

        /// <summary>Reads options written by <see cref="Export"/> into their root (replacing its options).</summary>
        public void Import(System.IO.Stream stream)
        {
            var root = (OptionRoot)new System.IO.BinaryReader(stream).ReadInt32();
            Load(root, stream);
        }
    }
}
