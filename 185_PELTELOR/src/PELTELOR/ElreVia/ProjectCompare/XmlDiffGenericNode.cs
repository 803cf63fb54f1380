/*
 * Diff tree nodes built from parsed XML. SentinelGenericNode is the root that only holds the
 * top-level nodes. XmlElementDiffGenericNode and XmlTextDiffGenericNode each wrap one element or
 * text node. They compare themselves to another node without looking at children, and they produce
 * the one-line text shown in the diff view.
 */
using System.Xml;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal sealed class SentinelGenericNode : DiffGenericNodeBase
    {
        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }

        /// <summary>
        /// The root never matches another node and must not be rendered; GetString throws if it is.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        public override string GetString()
        {
            throw new System.InvalidOperationException("SentinelGenericNode is not expected to be displayed");
        }
    }

    internal abstract class XmlDiffGenericNodeBase : DiffGenericNodeBase
    {
        /// <summary>
        /// Unlike the sentinel's AddChild, this one rejects null children.
        /// </summary>
        internal void AddChild(XmlDiffGenericNodeBase node)
        {
            if (node == null)
                throw new System.ArgumentNullException("node");

            _children.Add(node);
        }
    }

    internal class XmlElementDiffGenericNode : XmlDiffGenericNodeBase
    {
        private readonly XmlElement _xmlElement;

        internal XmlElementDiffGenericNode(XmlElement xmlElement)
        {
            if (xmlElement == null)
                throw new System.ArgumentNullException("xmlElement");

            _xmlElement = xmlElement;
        }

        /// <summary>
        /// Equal when the other node is also an element with the same name and the same attributes
        /// by name and value, in any order; children and text content are not compared here.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            XmlElementDiffGenericNode node = other as XmlElementDiffGenericNode;

            if (node == null)
            {
                return false;
            }

            if (_xmlElement.Name != node._xmlElement.Name)
            {
                return false;
            }

            if (_xmlElement.Attributes.Count != node._xmlElement.Attributes.Count)
            {
                return false;
            }

            foreach (XmlAttribute attr in _xmlElement.Attributes)
            {
                XmlAttribute correspondingAttribute = node._xmlElement.GetAttributeNode(attr.Name);
                if (correspondingAttribute == null || attr.Value != correspondingAttribute.Value)
                {
                    return false;
                }
            }

            // check reversal, too (this is costly ;)
            foreach (XmlAttribute attr in node._xmlElement.Attributes)
            {
                XmlAttribute correspondingAttribute = _xmlElement.GetAttributeNode(attr.Name);
                if (correspondingAttribute == null || attr.Value != correspondingAttribute.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Renders the start tag with attributes in document order, for example &lt;Value
        /// Type='Int32'&gt; when the element has children and &lt;Value Type='null'/&gt; when it
        /// has none.
        /// </summary>
        public override string GetString()
        {
            LStringBuilder builder = new LStringBuilder();

            builder.Append("<");
            builder.Append(_xmlElement.Name);
            foreach (XmlAttribute attr in _xmlElement.Attributes)
            {
                builder.Append(" ");
                builder.Append(attr.Name);
                builder.Append("='");
                builder.Append(attr.Value);
                builder.Append("'");
            }
            builder.Append(_children.Count > 0 ? ">" : "/>");

            return builder.ToString();
        }
    }

    internal class XmlTextDiffGenericNode : XmlDiffGenericNodeBase
    {
        private readonly XmlText _xmlText;

        internal XmlTextDiffGenericNode(XmlText xmlText)
        {
            if (xmlText == null)
                throw new System.ArgumentNullException("xmlText");

            _xmlText = xmlText;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            XmlTextDiffGenericNode otherText = other as XmlTextDiffGenericNode;

            if (otherText == null)
            {
                return false;
            }

            // Exact, case-sensitive comparison of the full text, not of the truncated display
            // form.
            return _xmlText.Value == otherText._xmlText.Value;
        }

        public override string GetString()
        {
            // Texts over 1024 characters are cut to 1024 and marked with '...', so a
            // 2000-character value displays as 1027 characters.
            return _xmlText.Value.Length <= 1024 ? _xmlText.Value : _xmlText.Value.Substring(0, 1024) + "...";
        }
    }
}
