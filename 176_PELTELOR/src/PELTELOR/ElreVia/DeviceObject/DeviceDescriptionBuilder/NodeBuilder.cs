/*
 * Holds an in-memory element tree and writes it out through an XmlWriter. Each node keeps a name,
 * optional text content, a lazily created attribute dictionary, and parent, child and sibling
 * links. Children form a list reached from _child through _next, and the head child's _prev serves
 * as a pointer to the last child. A node built from an XmlElement keeps a deep clone of it; every
 * editing or enumerating method then throws, and Dump writes the clone verbatim. Dump recurses
 * into the first child and then into the next sibling, so one call on a first child emits the
 * whole sibling run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class NodeBuilder : IEnumerable
	{
		private NodeBuilder _parent;
		private NodeBuilder _next;
		/// <summary>
		/// For the first child, _prev points at the last child of the list; for every other child
		/// it points at the preceding sibling. The last child's _next is null.
		/// </summary>
		private NodeBuilder _prev;
		private NodeBuilder _child;

		private string _stName;
		private string _stContent;

		/// <summary>
		/// When set, this node is an opaque cloned XML fragment rather than a named element built
		/// up here.
		/// </summary>
		private XmlElement _xmlContent;

		/// <summary>
		/// Created on the first added attribute; null means the node has no attributes.
		/// </summary>
		private LDictionary<string, string> _attributes;

		public NodeBuilder(string stName)
			: this(stName, null, null)
		{
		}

		public NodeBuilder(string stName, string stContent)
			: this(stName, stContent, null)
		{
		}

		public NodeBuilder(string stName, XmlElement xmlContent)
			: this(stName, null, xmlContent)
		{
		}

		private NodeBuilder(string stName, string stContent, XmlElement xmlContent)
		{
			_stName = stName;
			_stContent = stContent;
			if (xmlContent != null)
				_xmlContent = (XmlElement)xmlContent.CloneNode(true);
			else
				_xmlContent = null;

			_next = null;
			_prev = null;
			_parent = null;
			_child = null;

			_attributes = null;
		}


		public void Rename(string stNewName)
		{
			_stName = stNewName;
		}

		/// <summary>
		/// Only direct children are checked, and every child with the old name is renamed, not just
		/// the first one found.
		/// </summary>
		public void ChildRename(string stOldName, string stNewName)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			for (NodeBuilder pChild = _child; pChild != null; pChild = pChild._next)
			{
				if (pChild._stName == stOldName)
					pChild._stName = stNewName;
			}
		}

		/// <summary>
		/// Returns null both when the node has no dictionary and when the key is absent; the
		/// builders rely on this to detect a missing attribute.
		/// </summary>
		public string GetAttribute(string stName)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			if (_attributes != null && _attributes.ContainsKey(stName))
				return _attributes[stName];
			return null;
		}

		public void AddBoolAttribute(string stName, bool bValue)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			string stValue = "false";
			if (bValue)
				stValue = "true";
			AddStringAttribute(stName, stValue);
		}

		public void AddStringAttribute(string stName, string stValue)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			if (_attributes == null)
				_attributes = new LDictionary<string,string>();
			_attributes.Add(stName, stValue);			
		}
		

		/// <summary>
		/// With children A and B (A._prev = B), prepending C gives C._prev = B, A._prev = C,
		/// C._next = A, and C becomes the head. This keeps the tail pointer on B. Unlike
		/// AppendChild, this method does no check on whether the child is already linked somewhere.
		/// </summary>
		public void PrependChild(NodeBuilder child)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			child._parent = this;
			if (_child == null)
			{
				_child = child;
				_child._prev = child;	// list head starts after last item
			}
			else
			{
				child._prev = _child._prev;	// head stays at end of list
				_child._prev = child;		// insert child
				child._next = _child;		// before first item
				_child = child;				// and insert child as first item
			}
		}

		public NodeBuilder AppendChild(string stName)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			NodeBuilder node = new NodeBuilder(stName);
			AppendChild(node);
			return node;
		}

		public NodeBuilder AppendChild(string stName, string stContent)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			NodeBuilder node = new NodeBuilder(stName, stContent);
			AppendChild(node);
			return node;
		}

		public void AppendChild(NodeBuilder child)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			// This check only runs if the child already has links. The walk starts at the first
			// child and follows _parent links, so it covers that child, this node and its
			// ancestors, and it throws if the new child is one of them.
			if (child._parent != null || child._prev != null || child._next != null)
			{
				for (NodeBuilder parent = _child; parent != null; parent = parent._parent)
				{
					if (parent == child)
						throw new System.InvalidOperationException("child is already in list, loop may occurr");
				}
			}
			child._parent = this;
			if (_child == null)
			{
				_child = child;
				_child._prev = child;	// list head starts after last item
			}
			else
			{
				// After InsertAfter on the last child, the head's _prev still points at the old
				// last child. The tail is therefore first walked forward along _next to the real
				// end before linking.
				if (_child._prev != null)
					while (_child._prev._next != null)
						_child._prev = _child._prev._next;	// head is end of list
				
				child._prev = _child._prev;		// head stays at end of list
				_child._prev._next = child;
				_child._prev = child;
			}
		}

		/// <summary>
		/// refChild must already be a child of this node. The head's tail pointer is not updated
		/// here; AppendChild corrects it later by walking forward.
		/// </summary>
		public void InsertAfter(NodeBuilder newChild, NodeBuilder refChild)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			newChild._parent = this;
			newChild._next = refChild._next;
			newChild._prev = refChild;
			newChild._prev._next = newChild;
			if (newChild._next != null)
				newChild._next._prev = newChild;
		}

		public void InsertBefore(NodeBuilder newChild, NodeBuilder refChild)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			newChild._parent = this;
			newChild._next = refChild;
			// When the new child goes before the head, it takes over the tail pointer from the old
			// head, and the old head's _prev becomes newChild. Otherwise the new child is spliced
			// in between refChild._prev and refChild.
			if (refChild == _child)
			{
				_child = newChild;
				newChild._prev = refChild._prev;
				refChild._prev = newChild;
			}
			else
			{
				newChild._prev = refChild._prev;
				newChild._next._prev = newChild;
				newChild._prev._next = newChild;
			}
		}

		public NodeBuilder CloneNode()
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			return CloneNode(null);
		}

		/// <summary>
		/// Makes a deep copy with a fresh attribute dictionary and recursively cloned children, so
		/// the copy shares no nodes with this one. Its own sibling and parent links start as null.
		/// If any descendant holds XML content, its CloneNode throws, and so does the whole clone.
		/// </summary>
		public NodeBuilder CloneNode(string stNewName)
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			string stName;
			if (stNewName == null)
				stName = _stName;
			else
				stName = stNewName;
			NodeBuilder node = new NodeBuilder(stName, _stContent);
			if (_attributes != null)
			{
				node._attributes = new LDictionary<string,string>();
				foreach (KeyValuePair<string, string> keyValuePair in _attributes)
				{
					node._attributes.Add(keyValuePair.Key, keyValuePair.Value);
				}
			}
			for (NodeBuilder child = _child; child != null; child = child._next)
			{
				node.AppendChild(child.CloneNode());
			}
			return node;
		}

		public bool HasChildNodes { get { return _child != null; } }

		public bool HasAttributes { get { return (_attributes != null && _attributes.Count > 0); } }

		/// <summary>
		/// Writes this element's attributes, then its content, then all of its children through the
		/// first child's sibling chain. It then closes the element and continues with the next
		/// sibling. Recursion depth grows with the number of siblings as well as with nesting
		/// depth.
		/// </summary>
		public void Dump(XmlWriter writer)
		{
			if (_xmlContent != null)
			{
				_xmlContent.WriteTo(writer);
				return;
			}
			writer.WriteStartElement(_stName);
			if (_attributes != null && _attributes.Count > 0)
			{
				foreach (KeyValuePair<string, string> keyValue in _attributes)
				{
					writer.WriteAttributeString(keyValue.Key, keyValue.Value);
				}
			}
			if (_stContent != null && _stContent != "")
			{
				// Content that starts with the CDATA opener is written raw so the section survives
				// as is. Any other content is escaped by WriteString.
				if (_stContent.StartsWith("<![CDATA["))
					writer.WriteRaw(_stContent);
				else
					writer.WriteString(_stContent);
			}
			if (_child != null)
			{
				_child.Dump(writer);
			}
			writer.WriteEndElement();
			if (_next != null)
			{
				_next.Dump(writer);
			}
		}

		public string Name { get { return _stName; } }

		public IEnumerator GetEnumerator()
		{
			if (_xmlContent != null)
				throw new System.InvalidOperationException("Not valid operation for a node with an xml content");
			return new ChildEnumerator(this);
		}

		#region ChildEnumerator class
		/// <summary>
		/// The enumerator starts before the first child. A null _current makes MoveNext go to the
		/// head, so after the list ends, one more MoveNext starts again at the first child. Reset
		/// behaves the same way.
		/// </summary>
		class ChildEnumerator : IEnumerator
		{
			NodeBuilder _node;
			NodeBuilder _current;

			internal ChildEnumerator(NodeBuilder node)
			{
				_node = node;
			}
			public void Reset()
			{
				_current = null;
			}
			public object Current
			{
				get 
				{
					return _current;
				}
			}
			public bool MoveNext()
			{
				if (_current == null)
					_current = _node._child;
				else
					_current = _current._next;

				return _current != null;
			}
		}
		#endregion
	}
}
