// Written for this build: part of the device description builder's code that was not shipped with 176 (the base of its node builders).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    /// <summary>
    /// Builds one element of a device description. Where the builder names the order of its child elements, a child added with
    /// <see cref="InsertChild"/> goes before the first child that comes later in that order.
    /// </summary>
    internal abstract class BuilderBase
    {
        protected BuilderContext _context;
        protected NodeBuilder _xmlElement;
        readonly string[] _childNames;

        protected BuilderBase(BuilderContext context)
            : this(context, null)
        {
        }

        protected BuilderBase(BuilderContext context, string[] childNames)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            _context = context;
            _childNames = childNames;
        }

        /// <summary>The shared state of the description being built.</summary>
        internal BuilderContext Context
        {
            get { return _context; }
        }

        /// <summary>The element built.</summary>
        public NodeBuilder Value
        {
            get { return _xmlElement; }
        }

        /// <summary>Adds the child in the order of the builder's child names (at the end when its name is not among them).</summary>
        internal void InsertChild(NodeBuilder child)
        {
            int nRank = _childNames == null ? -1 : Array.IndexOf(_childNames, child.Name);
            if (nRank >= 0)
            {
                foreach (NodeBuilder existing in _xmlElement)
                {
                    if (Array.IndexOf(_childNames, existing.Name) > nRank)
                    {
                        _xmlElement.InsertBefore(child, existing);
                        return;
                    }
                }
            }
            _xmlElement.AppendChild(child);
        }

        /// <summary>An element of the name that refers to the string; appended to the parent when one is given. Null when there is no string.</summary>
        internal NodeBuilder AddStringRef(NodeBuilder parent, string stName, IBuilderStringRef stringRef)
        {
            if (stringRef == null)
                return null;
            NodeBuilder node = ((StringRefBuilder)stringRef).Value.CloneNode(stName);
            if (parent != null)
                parent.AppendChild(node);
            return node;
        }

        /// <summary>An element of the name that refers to the file; appended to the parent when one is given. Null when there is no file.</summary>
        internal NodeBuilder AddFileRef(NodeBuilder parent, string stName, IBuilderFileRef fileRef)
        {
            if (fileRef == null)
                return null;
            NodeBuilder node = ((FileRefBuilder)fileRef).Value.CloneNode(stName);
            if (parent != null)
                parent.AppendChild(node);
            return node;
        }

        /// <summary>
        /// Registers the string under its identifier and language; true when it was there already (then it is not added again).
        /// The same identifier with another text in the same language is refused.
        /// </summary>
        protected bool CheckUniqueStringRef(string stLanguage, string stIdentifier, string stValue)
        {
            return CheckUnique(_context.StringIdentifiers, stLanguage, stIdentifier, stValue, "string");
        }

        /// <summary>As <see cref="CheckUniqueStringRef"/>, for the file names of file references.</summary>
        protected bool CheckUniqueFileRef(string stLanguage, string stIdentifier, string stFileName)
        {
            return CheckUnique(_context.FileIdentifiers, stLanguage, stIdentifier, stFileName, "file");
        }

        static bool CheckUnique(LSortedList<string, LDictionary<string, string>> identifiers, string stLanguage, string stIdentifier, string stValue, string stKind)
        {
            LDictionary<string, string> values;
            if (!identifiers.TryGetValue(stLanguage, out values))
            {
                values = new LDictionary<string, string>();
                identifiers.Add(stLanguage, values);
            }
            string stExisting;
            if (values.TryGetValue(stIdentifier, out stExisting))
            {
                if (stExisting != stValue)
                    throw new ApplicationException(string.Format("The {0} identifier '{1}' is already used with another value in language '{2}'", stKind, stIdentifier, stLanguage));
                return true;
            }
            values.Add(stIdentifier, stValue);
            return false;
        }
    }
}
