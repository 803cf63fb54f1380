/*
 * Serializes an object graph to indented XML through an XmlTextWriter, giving a readable text form
 * of an archivable object. One of the Initialize overloads must be called first; Save then writes
 * one document whose root element is named after the object's type. The nested ObjectWriter
 * recurses on each value's runtime type, handling null, arrays, lists, dictionaries and single
 * values. IArchivable objects expand into one child element per serializable value, and any other
 * object is written as its ToString text. Every element carries a Type attribute naming the
 * runtime type, and the root element also gets xml:space='preserve'.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class PrettyXmlArchiveWriter : IArchiveWriter
    {
        private XmlTextWriter _xmlWriter;
        /// <summary>
        /// True when the writer was opened on a file and is owned here, so Save closes it; a
        /// caller-supplied stream stays open so it can be read back.
        /// </summary>
        private bool _bCloseWriter;
        private bool _bInitialized;
        private readonly ObjectWriter _objectWriter = new ObjectWriter();

        #region IArchiveWriter Members

        /// <summary>
        /// File variant: the created writer owns the file and Save closes it.
        /// </summary>
        public void Initialize(string stFileName, Encoding encoding)
        {
            _xmlWriter = new XmlTextWriter(stFileName, encoding);
            _xmlWriter.Formatting = Formatting.Indented;
            _bCloseWriter = true;
            _bInitialized = true;
        }

        /// <summary>
        /// Stream variant: Save only flushes, leaving the stream open and positioned at its end, so
        /// the caller must rewind before reading, as XmlDiffContentProvider does.
        /// </summary>
        public void Initialize(Stream stream, Encoding encoding)
        {
            _xmlWriter = new XmlTextWriter(stream, encoding);
            _xmlWriter.Formatting = Formatting.Indented;
            _bCloseWriter = false;
            _bInitialized = true;
        }

        public void Save(IArchivable obj)
        {
            // Calling Save before either Initialize overload fails here rather than on a null
            // writer.
            if (!_bInitialized)
                throw new InvalidOperationException("The writer has not been initialized yet.");

            _xmlWriter.WriteStartDocument();

            // A null object gets the root name 'Nothing' and is written as an element with
            // Type='null'.
            _objectWriter.Write(_xmlWriter, obj == null ? "Nothing" : obj.GetType().Name, obj, true);

            _xmlWriter.WriteEndDocument();
            _xmlWriter.Flush();
            if (_bCloseWriter) _xmlWriter.Close();
        }

        #endregion

        private class ObjectWriter
        {
            /// <summary>
            /// The order of checks matters: arrays also implement IList, so they must be matched
            /// before the list case, or primitive arrays would lose their compact Base64 form.
            /// </summary>
            internal void Write(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                if (writer == null) throw new ArgumentNullException("writer");

                // treat null objects specially
                if (obj == null)
                {
                    WriteNullObject(writer, stName, bTopLevel);
                    return;
                }

                if (obj.GetType().IsArray)
                {
                    WriteArrayObject(writer, stName, obj, bTopLevel);
                    return;
                }

                if (typeof(IList).IsAssignableFrom(obj.GetType()))
                {
                    WriteListObject(writer, stName, obj, bTopLevel);
                    return;
                }

                if (typeof(IDictionary).IsAssignableFrom(obj.GetType()))
                {
                    WriteDictionaryObject(writer, stName, obj, bTopLevel);
                    return;
                }
                    
                WriteSingleObject(writer, stName, obj, bTopLevel);
            }

            private void WriteNullObject(XmlTextWriter writer, string stName, bool bTopLevel)
            {
                System.Diagnostics.Debug.Assert(writer != null);
                System.Diagnostics.Debug.Assert(stName != null);

                // A null value is an empty element with Type='null', which tells it apart from a
                // non-null object whose ToString is empty.
                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", "null");
                if (bTopLevel)
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                writer.WriteEndElement();
            }

            /// <summary>
            /// writes an array with values to the specified xml stream
            /// </summary>
            /// <param name="writer">XmlTextWriter instance</param>
            /// <param name="stName">Element name</param>
            /// <param name="obj">object that must be an array, the array elements
            /// must also be serializable</param>
            /// <param name="bTopLevel">top-level objects are marked to preserve white
            /// space (to lead to valid xml files after they have been serialized)</param>
            private void WriteArrayObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                System.Diagnostics.Debug.Assert(writer != null);
                System.Diagnostics.Debug.Assert(stName != null);
                System.Diagnostics.Debug.Assert(obj as Array != null);

                // Only one-dimensional arrays starting at index 0 are written; any other array
                // throws.
                if (obj.GetType().GetArrayRank() > 1)
                    throw new MultiDimensionalArraysNotSupportedException();

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);

                if (bTopLevel)
                    writer.WriteAttributeString("xml", "space", null, "preserve");

                System.Type typeElement = obj.GetType().GetElementType();
                Array arrayInput = (Array)obj;

                int nSize = arrayInput.GetLength(0);

                if (arrayInput.GetLowerBound(0) != 0)
                    throw new NonZeroLowerBoundNotSupportedException();

                // Primitive element arrays are copied byte for byte and written as one Base64 text
                // block, so an int[3] gives 12 bytes. Other element types become one 'Element'
                // child each, written recursively.
                if (typeElement.IsPrimitive)
                {
                    byte[] arOut = new byte[Buffer.ByteLength(arrayInput)];
                    Buffer.BlockCopy(arrayInput, 0, arOut, 0, arOut.Length);
                    writer.WriteBase64(arOut, 0, arOut.Length);
                }
                else
                {
                    for (int i = 0; i < nSize; ++i)
                    {
                        object obj2 = arrayInput.GetValue(i);
                        Write(writer, "Element", obj2, false);
                    }
                }

                writer.WriteEndElement();
            }

            private void WriteListObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                System.Diagnostics.Debug.Assert(writer != null);
                System.Diagnostics.Debug.Assert(stName != null);
                System.Diagnostics.Debug.Assert(obj as IList != null);

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);

                if (bTopLevel)
                    writer.WriteAttributeString("xml", "space", null, "preserve");

                // Items are written in list order as 'Element' children; null items become
                // Type='null' elements.
                foreach (object obj2 in (IList)obj)
                {
                    Write(writer, "Element", obj2, false);
                }

                writer.WriteEndElement();
            }

            private void WriteDictionaryObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                System.Diagnostics.Debug.Assert(writer != null);
                System.Diagnostics.Debug.Assert(stName != null);
                System.Diagnostics.Debug.Assert(obj as IDictionary != null);

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);

                if (bTopLevel)
                    writer.WriteAttributeString("xml", "space", null, "preserve");

                IDictionary dict = obj as IDictionary;

                // Sort dictionary entries by their key to increase output file consistency
                LList<DictionaryEntry> sortedList = new LList<DictionaryEntry>(dict.Count);
                foreach (DictionaryEntry entry in dict)
                {
                    sortedList.Add(entry);
                }
                sortedList.Sort(CompareKeys);

                // Each entry becomes an 'Element' holding a 'Key' and a 'Value' child, both
                // written recursively, so keys and values may themselves be lists, dictionaries or
                // archivable objects.
                foreach (DictionaryEntry entry in sortedList)
                {
                    writer.WriteStartElement("Element");
                    Write(writer, "Key", entry.Key, false);
                    Write(writer, "Value", entry.Value, false);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            }

            private void WriteSingleObject(XmlTextWriter writer, string stName, object obj, bool bTopLevel)
            {
                System.Diagnostics.Debug.Assert(writer != null);
                System.Diagnostics.Debug.Assert(stName != null);
                System.Diagnostics.Debug.Assert(obj != null);

                writer.WriteStartElement(stName);
                writer.WriteAttributeString("Type", obj.GetType().Name);

                if (bTopLevel)
                    writer.WriteAttributeString("xml", "space", null, "preserve");

                // IArchivable objects become nested elements. Anything else is reduced to its
                // ToString text, so the Type attribute is the only record of the value's type.
                if (obj is IArchivable)
                {
                    WriteIArchivableValue(writer, obj);
                }
                else
                {
                    writer.WriteString(obj.ToString());
                }

                writer.WriteEndElement();
            }

            private void WriteIArchivableValue(XmlTextWriter writer, object obj)
            {
                System.Diagnostics.Debug.Assert(writer != null);
                System.Diagnostics.Debug.Assert(obj as IArchivable != null);

                IArchivable archivable = (IArchivable)obj;
                // BeforeSerialize is called before SerializableValueNames is read. Each name then
                // becomes a child element's name, and its value is written recursively under it.
                archivable.BeforeSerialize();

                string[] smaes;
                smaes = archivable.SerializableValueNames;
                foreach (string stValueName in smaes)
                {
                    object obj2 = archivable.GetSerializableValue(stValueName);
                    Write(writer, stValueName, obj2, false);
                }
            }

            /// <summary>
            /// Orders dictionary entries. Equal keys compare 0, and a null key sorts after any
            /// non-null key. Next the first key's IComparable is tried, then the second key's with
            /// the sign reversed. As a last resort the full type names are compared, then the
            /// ToString texts. Any exception yields 0.
            /// </summary>
            internal static int CompareKeys(DictionaryEntry a, DictionaryEntry b)
            {
                try
                {
                    if (object.ReferenceEquals(a, b))
                        return 0;

                    if (object.Equals(a.Key, b.Key))
                        return 0;

                    if (a.Key == null)
                        return b.Key == null ? 0 : 1;
                    else if (b.Key == null)
                        return -1;

                    if (a.Key is IComparable)
                    {
                        try
                        {
                            // Comparing keys of different types, such as a string with an int,
                            // throws; the empty catch falls through to the next strategy.
                            return (a.Key as IComparable).CompareTo(b.Key);
                        }
                        catch
                        {
                        }
                    }

                    if (b.Key is IComparable)
                    {
                        try
                        {
                            // b compared to a has the opposite sign of a compared to b, so the
                            // result is negated; Math.Sign limits it to -1, 0 or 1.
                            return -Math.Sign((b.Key as IComparable).CompareTo(a.Key));
                        }
                        catch
                        {
                        }
                    }

                    // Example: an int key and a string key both fail IComparable; 'System.Int32'
                    // sorts before 'System.String', so the int key is written first. Keys of the
                    // same type fall back to their ToString text.
                    int nTypeCompare = a.Key.GetType().FullName.CompareTo(b.Key.GetType().FullName);
                    return nTypeCompare != 0 ? nTypeCompare : a.Key.ToString().CompareTo(b.Key.ToString());
                }
                catch
                {
                    return 0;
                }
            }
        }
    }
}
