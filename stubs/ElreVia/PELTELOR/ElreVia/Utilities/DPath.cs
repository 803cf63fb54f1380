// Stand-in of the host (IDE core) type DPath: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A dotted path (namespace and name, instance path): its components.</summary>
    public class DPath
    {
        readonly List<string> _components;

        /// <summary>The empty path (no components).</summary>
        public DPath()
        {
            _components = new List<string>();
        }

        /// <summary>The components of the text separated by dots.</summary>
        public DPath(string stPath)
            : this(stPath, '.')
        {
        }

        /// <summary>The components of the text separated by the separator; an empty text has none.</summary>
        public DPath(string stPath, char separator)
        {
            _components = string.IsNullOrEmpty(stPath) ? new List<string>() : stPath.Split(separator).ToList();
        }

        public DPath(IEnumerable<string> components)
        {
            _components = new List<string>(components);
        }

        public IList<string> Components
        {
            get { return _components.AsReadOnly(); }
        }

        public int NumComponents
        {
            get { return _components.Count; }
        }

        /// <summary>The <paramref name="nCount"/> components from <paramref name="nStart"/>.</summary>
        public static DPath SubPath(DPath path, int nStart, int nCount)
        {
            return new DPath(path._components.Skip(nStart).Take(nCount));
        }

        /// <summary>The components from <paramref name="nStart"/> to the end.</summary>
        public static DPath SubPath(DPath path, int nStart)
        {
            return new DPath(path._components.Skip(nStart));
        }

        /// <summary>The component at the index.</summary>
        public string this[int nIndex]
        {
            get { return _components[nIndex]; }
        }

        /// <summary>The path with the component appended.</summary>
        public static DPath operator +(DPath path, string stLast)
        {
            var components = new List<string>(path._components) { stLast };
            return new DPath(components);
        }

        /// <summary>The path with the component (e.g. a namespace) put in front.</summary>
        public static DPath operator +(string stFirst, DPath path)
        {
            var components = new List<string> { stFirst };
            components.AddRange(path._components);
            return new DPath(components);
        }

        /// <summary>The components joined by dots.</summary>
        public override string ToString()
        {
            return ToString(".");
        }

        public string ToString(string stSeparator)
        {
            return string.Join(stSeparator, _components);
        }
    }
}
