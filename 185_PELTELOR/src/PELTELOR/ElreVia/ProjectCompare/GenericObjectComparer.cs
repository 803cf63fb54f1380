using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.ComponentModel;

namespace PELTELOR.ElreVia.ProjectCompare
{
    #region GenericObjectComparer

    /// <summary>
    /// Fallback comparer for objects, embedded objects and properties. It accepts every type, so it
    /// is used when no specific comparer is found.
    /// </summary>
    internal class GenericObjectComparer : IObjectComparer, IEmbeddedObjectComparer, IObjectPropertyComparer       // do not register because it accepts all types...
    {
        #region IObjectComparer Members

        /// <summary>
        /// Indicates wether or not this comparer can compare the objects represented by their type and those of their embedded objects
        /// </summary>
        /// <param name="objectType">The type of the objects to compare</param>
        /// <param name="embeddedObjectTypes">The types of the embedded objects to compare</param>
        /// <returns>Returns if this comparer can compare the specified types</returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return true;
        }

        /// <summary>
        /// Compares two objects for equality
        /// </summary>
        /// <param name="leftObject">The object to compare to the right object</param>
        /// <param name="rightObject">The object to compare to the left object</param>
        /// <param name="bIgnoreWhitespace">Determines if whitespaces have to be considered when comparing two objects</param>
        /// <param name="bIgnoreComments">Determines if comments have to be considered when comparing two objects</param>
        /// <param name="bIgnoreProperties">Determines if properties have to be considered when comparing two objects</param>
        /// <returns>Returns if the objects are equal dependent on the values of <paramref name="bIgnoreWhitespace"/>, <paramref name="bIgnoreComments"/> and <paramref name="bIgnoreProperties"/></returns>
        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            //comparing the object itself...
            if(!CheckEqualityBase(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                return false;
            return true;
        }
        #endregion

        #region IEmbeddedObjectComparer Members

        /// <summary>
        /// Indicates wether or not this comparer can compare the embedded object given by its type
        /// </summary>
        /// <param name="embeddedObjectType">The type of the embedded object to compare</param>
        /// <returns>Returns if this comparer can comoare the specified embedded object type</returns>
        public bool AcceptsObjectType(Type embeddedObjectType)
        {
            return true;
        }

        /// <summary>
        /// Compares two embedded objects for equality
        /// </summary>
        /// <param name="leftEmbeddedObject">The embedded object to compare to the right embedded object</param>
        /// <param name="rightEmbeddedObject">The embedded object to compare to the left embedded object</param>
        /// <param name="bIgnoreWhitespace">Determines if whitespaces have to be considered when comparing two embedded objects</param>
        /// <param name="bIgnoreComments">Determines if comments have to be considered when comparing two embedded objects</param>
        /// <param name="bIgnoreProperties">Determines if properties have to be considered when comparing two embedded objects</param>
        /// <returns>Returns if the embedded objects are equal dependent on the values of <paramref name="bIgnoreWhitespace"/>, <paramref name="bIgnoreComments"/> and <paramref name="bIgnoreProperties"/></returns>
        public bool CheckEquality(IEmbeddedObject leftEmbeddedObject, IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return CheckEqualityBase(leftEmbeddedObject, rightEmbeddedObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }
        #endregion

        #region IObjectPropertyComparer Members

        /// <summary>
        /// Indicates wether or not this comparer can compare the object property given by its type
        /// </summary>
        /// <param name="propertyTypeGuid">The GUID representing the type of the object property to compare</param>
        /// <returns>Returns if this comparer can compare the specified object property type</returns>
        public bool AcceptsObjectProperty(Guid propertyTypeGuid)
        {
            return true;
        }

        /// <summary>
        /// Compares two object properties for equality
        /// </summary>
        /// <param name="leftProperty">The object property to compare to the right object property</param>
        /// <param name="rightProperty">The object property to compare to the left object property</param>
        /// <param name="bIgnoreWhitespace">Determines if whitespaces have to be considered when comparing two object properties</param>
        /// <param name="bIgnoreComments">Determines if comments have to be considered when comparing two object properties</param>
        /// <param name="bIgnoreProperties">Determines if properties have to be considered when comparing two object properties</param>
        /// <returns>Returns if the object properties are equal dependent on the values of <paramref name="bIgnoreWhitespace"/>, <paramref name="bIgnoreComments"/> and <paramref name="bIgnoreProperties"/></returns>
        public bool CheckEquality(IObjectProperty leftProperty, IObjectProperty rightProperty, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return CheckEqualityBase(leftProperty, rightProperty, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Compares two objects for equality
        /// </summary>
        /// <param name="leftObject">The object to compare to the right object</param>
        /// <param name="rightObject">The object to compare to the left object</param>
        /// <param name="bIgnoreWhitespace">Determines if whitespaces have to be considered when comparing two objects</param>
        /// <param name="bIgnoreComments">Determines if comments have to be considered when comparing two objects</param>
        /// <param name="bIgnoreProperties">Determines if properties have to be considered when comparing two objects</param>
        /// <returns>Returns if the objects are equal dependent on the values of <paramref name="bIgnoreWhitespace"/>, <paramref name="bIgnoreComments"/> and <paramref name="bIgnoreProperties"/></returns>
        private bool CheckEqualityBase(object leftObject, object rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // if both objects are null -> success
            if(leftObject == null && rightObject == null)
                return true;

            // if either object is null -> failure
            if(leftObject == null || rightObject == null)
                return false;

            // Arrays are tested before IList because arrays also implement IList. Reordering would
            // send arrays down the list path.
            if(leftObject.GetType().IsArray && rightObject.GetType().IsArray)
                return CheckArrayEquality(leftObject as Array, rightObject as Array, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);

            // Both sides must be the same kind of collection. A list against a dictionary falls
            // through to the single-value check.
            if(leftObject is System.Collections.IList && rightObject is System.Collections.IList)
                return CheckListEquality(leftObject as System.Collections.IList, rightObject as System.Collections.IList,
                                         bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);

            if(leftObject is System.Collections.IDictionary && rightObject is System.Collections.IDictionary)
                return CheckDictionaryEquality(leftObject as System.Collections.IDictionary, rightObject as System.Collections.IDictionary,
                                               bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);

            return CheckSingleEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }

        /// <summary>
        /// Compares two non-collection values using the method chosen for their runtime type.
        /// </summary>
        private bool CheckSingleEquality(object leftObject, object rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftObject != null);
            Debug.Assert(rightObject != null);

            // gather comparison information via type meta information...
            ComparisonTypeInfo ti = GetTypeInfo(leftObject.GetType());
            // Type infos are cached with one instance per type. The reference comparison below
            // therefore fails whenever the runtime types differ, even if a value conversion would
            // exist.
            ComparisonTypeInfo oti = GetTypeInfo(rightObject.GetType());

            // if types are not equal -> failure
            if(ti != oti)
                return false;

            // Both sides share one type info here, so the method fits both values.
            switch(ti.Method)
            {
                case Method.Direct:
                    // Only the types listed in DIRECT_TYPES reach this case. Each implements
                    // IComparable for its own type.
                    return CheckDirectEquality(leftObject as IComparable, rightObject as IComparable, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                case Method.Converter:
                    // Both converters come from the same type. Values count as equal when their
                    // invariant string forms match.
                    return CheckConverterEquality(leftObject, rightObject, ti.Converter, oti.Converter, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                case Method.IArchivable:
                    return CheckArchivableEquality(leftObject as IArchivable, rightObject as IArchivable, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
                default:
                    break;
            }

            Debug.Fail("Unexpected method in comparison type info");

            return false;
        }

        /// <summary>
        /// Compares members tagged for comparison or serialization. Text members are always
        /// compared. Property, comment and whitespace members are compared only when their flag is
        /// not set.
        /// </summary>
        private bool CheckArchivableEquality(IArchivable leftObject, IArchivable rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftObject != null);
            Debug.Assert(rightObject != null);

            // Called on both objects before any member value is read, so the preparation it does
            // comes first.
            leftObject.BeforeSerialize();
            rightObject.BeforeSerialize();

            // collect values of relevant members...
            IDictionary<string, object> textValues;
            IDictionary<string, object> propertyValues;
            IDictionary<string, object> commentValues;
            IDictionary<string, object> whitespaceValues;
            CollectRelevantInformation(leftObject, out textValues, out propertyValues, out commentValues, out whitespaceValues);
            IDictionary<string, object> oTextValues;
            IDictionary<string, object> oPropertyValues;
            IDictionary<string, object> oCommentValues;
            IDictionary<string, object> oWhitespaceValues;
            CollectRelevantInformation(rightObject, out oTextValues, out oPropertyValues, out oCommentValues, out oWhitespaceValues);

            // check equality of textual information
            if(!CheckRelevantInformationEquality(textValues, oTextValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                return false;

            // check equality of property information
            if(!bIgnoreProperties && !CheckRelevantInformationEquality(propertyValues, oPropertyValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                return false;

            // check equality of comment information
            if(!bIgnoreComments && !CheckRelevantInformationEquality(commentValues, oCommentValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                return false;

            // check equality of whitespace information
            if(!bIgnoreWhitespace && !CheckRelevantInformationEquality(whitespaceValues, oWhitespaceValues, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                return false;

            return true;
        }

        /// <summary>
        /// Reads the tagged members into four name-to-value maps, one per relevance group.
        /// </summary>
        private void CollectRelevantInformation(IArchivable obj, out IDictionary<string, object> textValues,
            out IDictionary<string, object> propertyValues, out IDictionary<string, object> commentValues, out IDictionary<string, object> whitespaceValues)
        {
            Debug.Assert(obj != null);

            ComparisonTypeInfo ti = GetTypeInfo(obj.GetType());
            Debug.Assert(ti != null);

            Debug.Assert(ti.TextMembers != null);
            Debug.Assert(ti.PropertyMembers != null);
            Debug.Assert(ti.CommentMembers != null);
            Debug.Assert(ti.WhitespaceMembers != null);

            // Groups with no members share EMPTY_DICTIONARY instead of allocating a new map.
            // Callers must treat the returned maps as read-only.
            if(ti.TextMembers.Count > 0)
            {
                textValues = new LDictionary<string, object>();

                foreach(KeyValuePair<string, MemberInfo> kvp in ti.TextMembers)
                {
                    textValues[kvp.Key] = GetMemberInfoValue(kvp.Value, obj);
                }
            } else
            {
                textValues = EMPTY_DICTIONARY;
            }

            if(ti.PropertyMembers.Count > 0)
            {
                propertyValues = new LDictionary<string, object>();

                foreach(KeyValuePair<string, MemberInfo> kvp in ti.PropertyMembers)
                {
                    propertyValues[kvp.Key] = GetMemberInfoValue(kvp.Value, obj);
                }
            } else
            {
                propertyValues = EMPTY_DICTIONARY;
            }

            if(ti.CommentMembers.Count > 0)
            {
                commentValues = new LDictionary<string, object>();

                foreach(KeyValuePair<string, MemberInfo> kvp in ti.CommentMembers)
                {
                    commentValues[kvp.Key] = GetMemberInfoValue(kvp.Value, obj);
                }
            } else
            {
                commentValues = EMPTY_DICTIONARY;
            }

            if(ti.WhitespaceMembers.Count > 0)
            {
                whitespaceValues = new LDictionary<string, object>();

                foreach(KeyValuePair<string, MemberInfo> kvp in ti.WhitespaceMembers)
                {
                    whitespaceValues[kvp.Key] = GetMemberInfoValue(kvp.Value, obj);
                }
            } else
            {
                whitespaceValues = EMPTY_DICTIONARY;
            }
        }

        /// <summary>
        /// Only fields and properties are expected. Indexed properties are not supported, because
        /// the index argument is null.
        /// </summary>
        private object GetMemberInfoValue(MemberInfo memberInfo, IArchivable obj)
        {
            Debug.Assert(memberInfo != null);
            if(memberInfo is FieldInfo)
                return (memberInfo as FieldInfo).GetValue(obj);
            else if(memberInfo is PropertyInfo)
                return (memberInfo as PropertyInfo).GetValue(obj, null);

            Debug.Fail("Unexpected member type");

            return null;
        }

        /// <summary>
        /// Equal when both maps hold the same names and each pair of values is equal. Two empty
        /// maps are equal.
        /// </summary>
        private bool CheckRelevantInformationEquality(IDictionary<string, object> leftValues, IDictionary<string, object> rightValues,
                                                      bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftValues != null);
            Debug.Assert(rightValues != null);

            foreach(string stLeftName in leftValues.Keys)
            {
                if(!rightValues.ContainsKey(stLeftName))
                    return false;

                if(!CheckEqualityBase(leftValues[stLeftName], rightValues[stLeftName], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    return false;
            }

            // The first loop covers only the left names. This loop catches names that exist only
            // on the right.
            foreach(string stRightName in rightValues.Keys)
            {
                if(!leftValues.ContainsKey(stRightName))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Comparison depends only on the invariant string form. For example, two values that both
        /// convert to "Red" are equal.
        /// </summary>
        private bool CheckConverterEquality(object leftObject, object rightObject, TypeConverter leftConverter, TypeConverter rightConverter,
                                            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftConverter != null);
            Debug.Assert(rightConverter != null);

            string stLeft = leftConverter.ConvertToInvariantString(leftObject);
            string stRight = rightConverter.ConvertToInvariantString(rightObject);
            return stLeft == stRight;
        }

        private bool CheckDirectEquality(IComparable leftObject, IComparable rightObject,
                                         bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftObject != null);
            Debug.Assert(rightObject != null);

            return leftObject.CompareTo(rightObject) == 0;
        }

        /// <summary>
        /// The non-generic IDictionary indexer returns null for a missing key. A key missing on
        /// either side therefore compares as null.
        /// </summary>
        private bool CheckDictionaryEquality(System.Collections.IDictionary leftObject, System.Collections.IDictionary rightObject,
                                                bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftObject != null);
            Debug.Assert(rightObject != null);

            foreach(object key in leftObject.Keys)
            {
                if(!CheckEqualityBase(leftObject[key], rightObject[key], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    return false;
            }

            // A right key that is absent on the left makes the dictionaries unequal.
            foreach(object key in rightObject.Keys)
            {
                if(!leftObject.Contains(key))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Lists are compared in order, so the same items in a different order are unequal.
        /// </summary>
        private bool CheckListEquality(System.Collections.IList leftObject, System.Collections.IList rightObject,
                                        bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftObject != null);
            Debug.Assert(rightObject != null);

            if(leftObject.Count != rightObject.Count)
                return false;

            for(int i = 0; i < leftObject.Count; i++)
            {
                if(!CheckEqualityBase(leftObject[i], rightObject[i], bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Arrays are compared element by element through GetValue.
        /// </summary>
        private bool CheckArrayEquality(Array leftObject, Array rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            Debug.Assert(leftObject != null);
            Debug.Assert(rightObject != null);

            if(leftObject.Length != rightObject.Length)
                return false;

            for(int i = 0; i < leftObject.Length; i++)
            {
                if(!CheckEqualityBase(leftObject.GetValue(i), rightObject.GetValue(i), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Type infos are built lazily on first use and kept for the life of the process.
        /// </summary>
        private static ComparisonTypeInfo GetTypeInfo(Type type)
        {
            // if type info does not exist yet -> create it
            if(!s_typeInfos.ContainsKey(type))
            {
                ComparisonTypeInfo comparisonTypeInfo = new ComparisonTypeInfo(type);
                s_typeInfos[type] = comparisonTypeInfo;
            }

            return s_typeInfos[type];
        }
        #endregion

        private enum Method
        {
            Direct,
            Converter,
            IArchivable
        }

        /// <summary>
        /// Decides once per type how its values are compared and which members are relevant.
        /// </summary>
        private class ComparisonTypeInfo
        {
            #region Constructors

            public ComparisonTypeInfo(Type type)
            {
                if(type == null)
                    throw new ArgumentNullException("type");

                Fill(type, out _stName, out _method, out _converter, out _textMembers,
                     out _propertyMembers, out _commentMembers, out _whitespaceMembers);

            }
            #endregion

            #region Public Properties

            public string Name { get { return _stName; } }
            public Method Method { get { return _method; } }
            public TypeConverter Converter { get { return _converter; } }
            public IDictionary<string, MemberInfo> TextMembers { get { return _textMembers; } }
            public IDictionary<string, MemberInfo> PropertyMembers { get { return _propertyMembers; } }
            public IDictionary<string, MemberInfo> CommentMembers { get { return _commentMembers; } }
            public IDictionary<string, MemberInfo> WhitespaceMembers { get { return _whitespaceMembers; } }
            #endregion

            #region Private Static Methods

            /// <summary>
            /// The checks run in a fixed order: primitive types, then naming, then the string
            /// converter, then member attributes. The first match decides the method.
            /// </summary>
            private static void Fill(Type type, out string stName, out Method method, out TypeConverter converter,
                                     out IDictionary<string, MemberInfo> textMembers, out IDictionary<string, MemberInfo> propertyMembers,
                                     out IDictionary<string, MemberInfo> commentMembers, out IDictionary<string, MemberInfo> whitespaceMembers)
            {
                Debug.Assert(type != null);

                // if (identified) direct type -> nothing else to do...
                if(DIRECT_TYPES.TryGetValue(type, out stName))
                {
                    method = Method.Direct;
                    converter = null;
                    textMembers = null;
                    propertyMembers = null;
                    commentMembers = null;
                    whitespaceMembers = null;

                    return;
                }

                // Framework types keep their full name. Other types need a TypeGuidAttribute, and
                // its GUID in "B" format becomes the name.
                if(type.Assembly == CORLIB_ASSEMBLY)
                {
                    stName = type.FullName;
                } else
                {
                    // try to get an overridden name via TypeGuidAttribute...
                    object[] tgas = type.GetCustomAttributes(TYPEGUIDATTRIBUTE_TYPE, true);
                    if(tgas != null && tgas.Length > 0 && tgas[0] is TypeGuidAttribute)
                    {
                        Guid tgaGuid = ((TypeGuidAttribute)tgas[0]).Guid;
                        stName = tgaGuid.ToString("B");
                    } else
                    {
                        // A type outside the core library without a TypeGuidAttribute cannot be
                        // compared. The exception reaches the caller of CheckEquality.
                        throw new Exception("Cannot compare");
                    }
                }

                // check wether or not a converter exists...
                converter = TypeDescriptor.GetConverter(type);
                // A converter is used only if it can convert both to and from string. The default
                // TypeConverter cannot convert from string, so plain classes fall through to the
                // member scan.
                if(converter != null && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                {
                    method = Method.Converter;

                    textMembers = null;
                    propertyMembers = null;
                    commentMembers = null;
                    whitespaceMembers = null;

                    return;
                }

                // Member-based types keep no converter and always get four non-null member maps.
                converter = null;
                method = Method.IArchivable;

                // IArchivable -> check where to get which members...
                textMembers = new LDictionary<string, MemberInfo>();
                propertyMembers = new LDictionary<string, MemberInfo>();
                commentMembers = new LDictionary<string, MemberInfo>();
                whitespaceMembers = new LDictionary<string, MemberInfo>();
                MemberInfo[] mis = type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
                Debug.Assert(mis != null);
                foreach(MemberInfo mi in mis)
                {
                    // DefaultComparisonAttribute takes precedence over
                    // DefaultSerializationAttribute. Only the first attribute found on a member
                    // counts, and a later member with the same Id replaces an earlier one.
                    object[] attributes = mi.GetCustomAttributes(typeof(DefaultComparisonAttribute), true);
                    if(attributes != null && attributes.Length > 0)
                    {
                        string stId = ((DefaultComparisonAttribute)attributes[0]).Id;
                        switch(((DefaultComparisonAttribute)attributes[0]).Relevance)
                        {
                            case ComparisonRelevance.TextRelevant:
                                textMembers[stId] = mi;
                                break;
                            case ComparisonRelevance.PropertyRelevant:
                                propertyMembers[stId] = mi;
                                break;
                            case ComparisonRelevance.CommentRelevant:
                                commentMembers[stId] = mi;
                                break;
                            case ComparisonRelevance.WhitespaceRelevant:
                                whitespaceMembers[stId] = mi;
                                break;
                            default:
                                break;
                        }

                        continue;
                    }

                    // nope, try DefaultSerializationAttribute if the above not exists used for other ElreVia object as well
                    attributes = mi.GetCustomAttributes(typeof(DefaultSerializationAttribute), true);
                    if(attributes != null && attributes.Length > 0)
                    {
                        string stValueName = ((DefaultSerializationAttribute)attributes[0]).ValueName;
                        textMembers[stValueName] = mi;

                        continue;
                    }
                }
            }
            #endregion

            #region Private Properties

            private string _stName;
            private Method _method;
            private TypeConverter _converter;
            private IDictionary<string, MemberInfo> _textMembers;
            private IDictionary<string, MemberInfo> _propertyMembers;
            private IDictionary<string, MemberInfo> _commentMembers;
            private IDictionary<string, MemberInfo> _whitespaceMembers;

            private static readonly LDictionary<Type, string> DIRECT_TYPES = new LDictionary<Type, string>();
            private static readonly Assembly CORLIB_ASSEMBLY = typeof(string).Assembly;
            private static readonly Type IARCHIVABLE_TYPE = typeof(IArchivable);
            private static readonly Type TYPEGUIDATTRIBUTE_TYPE = typeof(TypeGuidAttribute);
            #endregion

            #region Static Constructor

            /// <summary>
            /// These primitive types are compared directly through IComparable. They skip the
            /// naming and converter steps.
            /// </summary>
            static ComparisonTypeInfo()
            {
                DIRECT_TYPES[typeof(bool)] = "bool";
                DIRECT_TYPES[typeof(byte)] = "byte";
                DIRECT_TYPES[typeof(sbyte)] = "sbyte";
                DIRECT_TYPES[typeof(char)] = "char";
                DIRECT_TYPES[typeof(decimal)] = "decimal";
                DIRECT_TYPES[typeof(double)] = "double";
                DIRECT_TYPES[typeof(float)] = "float";
                DIRECT_TYPES[typeof(int)] = "int";
                DIRECT_TYPES[typeof(uint)] = "uint";
                DIRECT_TYPES[typeof(long)] = "long";
                DIRECT_TYPES[typeof(ulong)] = "ulong";
                DIRECT_TYPES[typeof(short)] = "short";
                DIRECT_TYPES[typeof(ushort)] = "ushort";
            }
            #endregion
        }

        #region Class Variables

        /// <summary>
        /// Cache shared by all comparer instances. Entries are never removed.
        /// </summary>
        private static LDictionary<Type, ComparisonTypeInfo> s_typeInfos = new LDictionary<Type, ComparisonTypeInfo>();
        private static readonly LDictionary<string, object> EMPTY_DICTIONARY = new LDictionary<string, object>();
        #endregion
    }
    #endregion
}
