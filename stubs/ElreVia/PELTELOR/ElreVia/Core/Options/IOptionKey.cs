// Stand-in of the host (IDE core) type IOptionKey: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>A key of the option storage: named values and sub keys.</summary>
    public interface IOptionKey : IRootKey, ISubKey
    {
        /// <summary>The value of that name; null when there is none.</summary>
        new object this[string stValueName] { get; set; }

        /// <summary>True when a value of that name is stored and is of the type (or derives from it).</summary>
        bool HasValue(string stValueName, Type type);

        /// <summary>The sub key of that name, or null when there is none.</summary>
        IOptionKey OpenSubKey(string stSubKeyName);

        bool HasSubKey(string stSubKeyName);

        void DeleteSubKey(string stSubKeyName);

        /// <summary>The sub key of that name, created when there is none.</summary>
        new IOptionKey CreateSubKey(string stSubKeyName);

        /// <summary>The name of the key (the root keys have an empty name).</summary>
        string Name { get; }


        void DeleteValue(string stValueName);
    }
}
