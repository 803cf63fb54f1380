// Stand-in of the host (IDE core) type GenericObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Base of the host's older persistent objects (and of GenericObject2). The
    /// stand-in stores objects in memory; the archive reader calls the hooks below.
    /// </summary>
    public abstract class GenericObject : IArchivable, System.ICloneable
    {
        /// <summary>A copy of the object (ICloneable, as 218 asks the settings for it): the stand-in copies its fields, then calls <see cref="AfterClone"/> on the copy.</summary>
        public virtual object Clone()
        {
            GenericObject clone = (GenericObject)MemberwiseClone();
            clone.AfterClone();
            return clone;
        }

        /// <summary>Called on a copy made by <see cref="Clone"/>.</summary>
        public virtual void AfterClone()
        {
        }

        /// <summary>Called before the object is stored (info: the version it is stored for; null: the running one).</summary>
        public virtual void BeforeSerialize(IArchiveVersionInfo info)
        {
        }

        /// <summary>Called by the archive reader once all stored values of the object are set.</summary>
        public virtual void AfterDeserialize()
        {
        }

        /// <summary>
        /// Orders objects by their stored values: 0 for the same object or one of the same type whose members marked
        /// for serialization have equal values (compared as text, in declaration order); else by type name, then by
        /// the first member that differs.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            if (ReferenceEquals(this, obj))
                return 0;
            if (obj == null)
                return 1;
            System.Type type = GetType();
            if (obj.GetType() != type)
                return string.CompareOrdinal(type.FullName, obj.GetType().FullName);
            for (System.Type t = type; t != null && t != typeof(GenericObject); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(Components.DefaultSerializationAttribute), false))
                        continue;
                    int nResult = string.CompareOrdinal(System.Convert.ToString(field.GetValue(this)), System.Convert.ToString(field.GetValue(obj)));
                    if (nResult != 0)
                        return nResult;
                }
            }
            return 0;
        }

        /// <summary>
        /// How the archive stores the collection member of that name for the version it stores for; null (the base): as the
        /// archive decides.
        /// </summary>
        public virtual GenericCollectionSerializationMode? GetGenericCollectionSerializationMode(string valueName, IArchiveVersionInfo info, bool forceLegacy, IArchiveReporter reporter)
        {
            return null;
        }

        /// <summary>Called by the archive reader for a stored value that no member of the object takes; the base drops it.</summary>
        public virtual void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
        {
        }
    }
}
