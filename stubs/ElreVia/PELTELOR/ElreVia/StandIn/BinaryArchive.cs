// Stand-in of the host (IDE core) type BinaryArchive: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The value format of the stand-in's binary archive writer and reader.</summary>
    internal static class BinaryArchive
    {
        const byte NULL = 0, BOOL = 1, INT = 2, LONG = 3, DOUBLE = 4, STRING = 5, GUID = 6, BYTES = 7, ARRAY = 8, OBJECT = 9, DICTIONARY = 10, LIST = 11, TYPED_DICTIONARY = 12, UINT = 13;

        const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The members of the type and of its base types (their private ones too) marked [DefaultSerialization], by their stored names, each name once.</summary>
        static IEnumerable<KeyValuePair<string, MemberInfo>> StoredMembers(Type type)
        {
            HashSet<string> names = new HashSet<string>();
            for (Type declaring = type; declaring != null; declaring = declaring.BaseType)
                foreach (MemberInfo member in declaring.GetMembers(MEMBERS | BindingFlags.DeclaredOnly))
                {
                    if (!(member is PropertyInfo) && !(member is FieldInfo))
                        continue;
                    DefaultSerializationAttribute attr = (DefaultSerializationAttribute)Attribute.GetCustomAttribute(member, typeof(DefaultSerializationAttribute));
                    if (attr != null && names.Add(attr.Name))
                        yield return new KeyValuePair<string, MemberInfo>(attr.Name, member);
                }
        }

        public static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null) { writer.Write(NULL); return; }
            Type type = value.GetType();
            if (type.IsEnum) value = Convert.ToInt64(value);
            if (value is bool) { writer.Write(BOOL); writer.Write((bool)value); }
            else if (value is int) { writer.Write(INT); writer.Write((int)value); }
            else if (value is short) { writer.Write(INT); writer.Write((int)(short)value); }
            else if (value is byte) { writer.Write(INT); writer.Write((int)(byte)value); }
            else if (value is ushort) { writer.Write(INT); writer.Write((int)(ushort)value); }
            else if (value is long) { writer.Write(LONG); writer.Write((long)value); }
            else if (value is uint) { writer.Write(UINT); writer.Write((uint)value); }
            else if (value is double) { writer.Write(DOUBLE); writer.Write((double)value); }
            else if (value is float) { writer.Write(DOUBLE); writer.Write((double)(float)value); }
            else if (value is string) { writer.Write(STRING); writer.Write((string)value); }
            else if (value is Guid) { writer.Write(GUID); writer.Write(((Guid)value).ToByteArray()); }
            else if (value is byte[]) { writer.Write(BYTES); writer.Write(((byte[])value).Length); writer.Write((byte[])value); }
            else if (value is Array)
            {
                Array array = (Array)value;
                writer.Write(ARRAY);
                writer.Write(type.GetElementType().AssemblyQualifiedName);
                writer.Write(array.Length);
                foreach (object element in array)
                    WriteValue(writer, element);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                // A dictionary: its key and value types, then its pairs.
                System.Collections.IDictionary dictionary = (System.Collections.IDictionary)value;
                writer.Write(DICTIONARY);
                writer.Write(type.GetGenericArguments()[0].AssemblyQualifiedName);
                writer.Write(type.GetGenericArguments()[1].AssemblyQualifiedName);
                writer.Write(dictionary.Count);
                foreach (System.Collections.DictionaryEntry entry in dictionary)
                {
                    WriteValue(writer, entry.Key);
                    WriteValue(writer, entry.Value);
                }
            }
            else if ((type.IsGenericType || TypeGuidAttribute.FromType(type) != null) && value is System.Collections.IDictionary)
            {
                // Another dictionary class (e.g. the host's LDictionary, or a plug-in's dictionary class with a type guid
                // as 273's language model guid cache): its own type, then its pairs.
                System.Collections.IDictionary dictionary = (System.Collections.IDictionary)value;
                writer.Write(TYPED_DICTIONARY);
                writer.Write(type.AssemblyQualifiedName);
                writer.Write(dictionary.Count);
                foreach (System.Collections.DictionaryEntry entry in dictionary)
                {
                    WriteValue(writer, entry.Key);
                    WriteValue(writer, entry.Value);
                }
            }
            else if ((type.IsGenericType || type == typeof(System.Collections.ArrayList) || TypeGuidAttribute.FromType(type) != null) && value is System.Collections.IList)
            {
                // A list (e.g. List<T>, the host's LList<T>, an ArrayList as 183's header/footer keeps, or a plug-in's list class
                // with a type guid as 091's parameter list helper): its own type, then its elements.
                System.Collections.IList list = (System.Collections.IList)value;
                writer.Write(LIST);
                writer.Write(type.AssemblyQualifiedName);
                writer.Write(list.Count);
                foreach (object element in list)
                    WriteValue(writer, element);
            }
            else if (value is IArchivable)
            {
                TypeGuidAttribute typeGuid = TypeGuidAttribute.FromType(type);
                if (typeGuid == null)
                    throw new ArgumentException(string.Format("The type {0} has no type guid; it can't be archived.", type.FullName));
                (value as GenericObject2)?.BeforeSerialize(null);
                writer.Write(OBJECT);
                writer.Write(typeGuid.Guid.ToByteArray());
                List<KeyValuePair<string, MemberInfo>> members = new List<KeyValuePair<string, MemberInfo>>(StoredMembers(type));
                writer.Write(members.Count);
                foreach (KeyValuePair<string, MemberInfo> member in members)
                {
                    writer.Write(member.Key);
                    WriteValue(writer, member.Value is PropertyInfo ? ((PropertyInfo)member.Value).GetValue(value, null) : ((FieldInfo)member.Value).GetValue(value));
                }
            }
            else
                throw new ArgumentException(string.Format("A value of type {0} can't be archived.", type.FullName));
        }

        public static object ReadValue(BinaryReader reader)
        {
            byte kind = reader.ReadByte();
            switch (kind)
            {
                case NULL: return null;
                case BOOL: return reader.ReadBoolean();
                case INT: return reader.ReadInt32();
                case LONG: return reader.ReadInt64();
                case UINT: return reader.ReadUInt32();
                case DOUBLE: return reader.ReadDouble();
                case STRING: return reader.ReadString();
                case GUID: return new Guid(reader.ReadBytes(16));
                case BYTES: return reader.ReadBytes(reader.ReadInt32());
                case ARRAY:
                {
                    Type elementType = Type.GetType(reader.ReadString(), true);
                    Array array = Array.CreateInstance(elementType, reader.ReadInt32());
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(ToType(ReadValue(reader), elementType), i);
                    return array;
                }
                case DICTIONARY:
                {
                    Type keyType = Type.GetType(reader.ReadString(), true);
                    Type valueType = Type.GetType(reader.ReadString(), true);
                    System.Collections.IDictionary dictionary = (System.Collections.IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType, valueType));
                    int nPairs = reader.ReadInt32();
                    for (int i = 0; i < nPairs; i++)
                    {
                        object key = ToType(ReadValue(reader), keyType);
                        dictionary.Add(key, ToType(ReadValue(reader), valueType));
                    }
                    return dictionary;
                }
                case TYPED_DICTIONARY:
                {
                    Type dictionaryType = Type.GetType(reader.ReadString(), true);
                    System.Collections.IDictionary dictionary = (System.Collections.IDictionary)Activator.CreateInstance(dictionaryType);
                    Type[] pairTypes = PairTypes(dictionaryType);
                    int nPairs = reader.ReadInt32();
                    for (int i = 0; i < nPairs; i++)
                    {
                        object key = ToType(ReadValue(reader), pairTypes[0]);
                        dictionary.Add(key, ToType(ReadValue(reader), pairTypes[1]));
                    }
                    return dictionary;
                }
                case LIST:
                {
                    Type listType = Type.GetType(reader.ReadString(), true);
                    System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(listType);
                    Type elementType = ElementType(listType);
                    int nElements = reader.ReadInt32();
                    for (int i = 0; i < nElements; i++)
                        list.Add(ToType(ReadValue(reader), elementType));
                    return list;
                }
                case OBJECT:
                {
                    object obj = ComponentManager.Singleton.CreateInstance(new Guid(reader.ReadBytes(16)));
                    Dictionary<string, MemberInfo> members = new Dictionary<string, MemberInfo>();
                    foreach (KeyValuePair<string, MemberInfo> member in StoredMembers(obj.GetType()))
                        members[member.Key] = member.Value;
                    int nCount = reader.ReadInt32();
                    for (int i = 0; i < nCount; i++)
                    {
                        string stName = reader.ReadString();
                        object value = ReadValue(reader);
                        MemberInfo member;
                        if (!members.TryGetValue(stName, out member))
                        {
                            (obj as GenericObject2)?.SetSerializableValue(stName, value, null);
                            continue;
                        }
                        if (member is PropertyInfo)
                            ((PropertyInfo)member).SetValue(obj, ToType(value, ((PropertyInfo)member).PropertyType), null);
                        else
                            ((FieldInfo)member).SetValue(obj, ToType(value, ((FieldInfo)member).FieldType));
                    }
                    (obj as GenericObject2)?.AfterDeserialize();
                    return obj;
                }
                default:
                    throw new InvalidDataException("The archive is damaged.");
            }
        }

        /// <summary>The element type of a generic list type (of its IList&lt;T&gt;), else object.</summary>
        static Type ElementType(Type listType)
        {
            foreach (Type itf in listType.GetInterfaces())
                if (itf.IsGenericType && itf.GetGenericTypeDefinition() == typeof(IList<>))
                    return itf.GetGenericArguments()[0];
            return typeof(object);
        }

        /// <summary>The key and value types of a generic dictionary type (of its IDictionary&lt;K, V&gt;), else object.</summary>
        static Type[] PairTypes(Type dictionaryType)
        {
            foreach (Type itf in dictionaryType.GetInterfaces())
                if (itf.IsGenericType && itf.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                    return itf.GetGenericArguments();
            return new[] { typeof(object), typeof(object) };
        }

        static object ToType(object value, Type type)
        {
            if (value != null && type.IsEnum)
                return Enum.ToObject(type, value);
            // A float (e.g. 183's border thickness) is archived as a double.
            if (value is double && type == typeof(float))
                return (float)(double)value;
            // A short (e.g. 177's source position offset) is archived as an int.
            if (value is int && type == typeof(short))
                return (short)(int)value;
            // A byte (e.g. 091's parameter sub-index) and a ushort (e.g. the redundancy object's ports) too.
            if (value is int && type == typeof(byte))
                return (byte)(int)value;
            if (value is int && type == typeof(ushort))
                return (ushort)(int)value;
            return value;
        }
    }
}
