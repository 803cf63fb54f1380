// Written for this build: the diff content of two unit-conversion objects (the part's own class was not shipped), read by
// the generic diff of part 185: one node per conversion, in order, compared by name, type and stored values. The
// comparison only reads the objects, so no difference can be taken over.
namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.UnitConversionObject;

    class UnitConversionDiffContentProvider : IDiffGenericContentProvider
    {
        readonly IObjectProvider _leftProvider;
        readonly IObjectProvider _rightProvider;

        public UnitConversionDiffContentProvider(IObjectProvider leftProvider, IObjectProvider rightProvider)
        {
            if (leftProvider == null)
                throw new ArgumentNullException("leftProvider");
            if (rightProvider == null)
                throw new ArgumentNullException("rightProvider");
            _leftProvider = leftProvider;
            _rightProvider = rightProvider;
        }

        public IDiffGenericViewer ParentViewer { get; set; }

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_leftProvider.GetToRead());
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_rightProvider.GetToRead());
        }

        static IDiffGenericNode GetTree(IObject obj)
        {
            var root = new Node(null);
            var unitConversion = obj as IUnitConversionObject;
            if (unitConversion != null && unitConversion.ConversionList != null)
            {
                foreach (IUnitConversionBase conversion in unitConversion.ConversionList)
                    root.ChildNodes.Add(new Node(conversion));
            }
            return root;
        }

        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }

        public bool IsDirty()
        {
            return false;
        }

        public void Finish(bool bCommit)
        {
        }

        /// <summary>A conversion (null: the root of the tree).</summary>
        class Node : IDiffGenericNode
        {
            readonly IUnitConversionBase _conversion;

            internal Node(IUnitConversionBase conversion)
            {
                _conversion = conversion;
            }

            public IList<IDiffGenericNode> ChildNodes { get; } = new List<IDiffGenericNode>();

            public Icon Icon
            {
                get { return null; }
            }

            public string GetString()
            {
                return _conversion == null ? string.Empty : _conversion.Name;
            }

            public bool EqualsFlat(IDiffGenericNode other)
            {
                var otherNode = other as Node;
                if (otherNode == null || _conversion == null || otherNode._conversion == null)
                    return otherNode != null && _conversion == null && otherNode._conversion == null;
                if (_conversion.Name != otherNode._conversion.Name || _conversion.GetType() != otherNode._conversion.GetType())
                    return false;
                return StoredValues(_conversion).SequenceEqual(StoredValues(otherNode._conversion));
            }

            static IEnumerable<string> StoredValues(IUnitConversionBase conversion)
            {
                var archivable = conversion as IArchivable;
                if (archivable == null)
                    return Enumerable.Empty<string>();
                return archivable.SerializableValueNames.Select(stName => stName + "=" + Convert.ToString(archivable.GetSerializableValue(stName), System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
