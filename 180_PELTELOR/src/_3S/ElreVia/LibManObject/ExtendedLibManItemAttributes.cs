/*
 * Copies six boolean flags between a library manager item and a plain value object. CreateFromItem
 * probes the item for each of five attribute interfaces and reads each flag only through the
 * interface that carries it, falling back to false when the item lacks that interface. WriteToItem
 * pushes the flags back through the same interfaces and skips any interface the item does not
 * implement. Equals and GetHashCode depend only on the six flags, so two snapshots compare equal
 * exactly when every flag matches.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Holds the extended attributes of a library manager item.
    /// </summary>
    class ExtendedLibManItemAttributes
    {
        /// <summary>
        /// Read and written through the fifth attribute interface; stays false when read from an
        /// item that does not implement it.
        /// </summary>
        public bool Optional { get; set; }
        public bool QualifiedOnly { get; set; }
        public bool LinkAllContent { get; set; }
        public bool SystemLibrary { get; set; }
        public bool HideWhenReferencedAsDependency { get; set; }
        public bool PublishSymbolsInContainer { get; set; }

        /// <summary>
        /// Reads the extended attributes from the specified item.
        /// </summary>
        /// <param name="lmi">The library manager item.</param>
        /// <returns>The attributes of the item.</returns>
        public static ExtendedLibManItemAttributes CreateFromItem(ILibManItem lmi)
        {
            // Each cast yields null instead of throwing when the item does not implement that
            // interface, so items supporting only some of the interfaces are handled; a null item
            // makes all five null and every flag false.
            IExtendedLibManItemAttributes attributes1 = lmi as IExtendedLibManItemAttributes;
            IExtendedLibManItemAttributes2 attributes2 = lmi as IExtendedLibManItemAttributes2;
            IExtendedLibManItemAttributes3 attributes3 = lmi as IExtendedLibManItemAttributes3;
            IExtendedLibManItemAttributes4 attributes4 = lmi as IExtendedLibManItemAttributes4;
            IExtendedLibManItemAttributes5 attributes5 = lmi as IExtendedLibManItemAttributes5;

            ExtendedLibManItemAttributes result = new ExtendedLibManItemAttributes();
            // Each flag is true only if its interface is present and reports true; e.g. an item
            // implementing only the first interface can yield true for nothing but the last two
            // flags.
            result.Optional = attributes5 != null && attributes5.Optional;
            result.QualifiedOnly = attributes4 != null && attributes4.QualifiedOnly;
            result.LinkAllContent = attributes3 != null && attributes3.LinkAllContent;
            result.SystemLibrary = attributes2 != null && attributes2.SystemLibrary;
            // The first interface carries two flags, so both of them are read from it.
            result.HideWhenReferencedAsDependency = attributes1 != null && attributes1.HideWhenReferencedAsDependency;
            result.PublishSymbolsInContainer = attributes1 != null && attributes1.PublishSymbolsInContainer;
            return result;
        }

        /// <summary>
        /// Writes the extended attributes to the specified item.
        /// </summary>
        /// <param name="lmi">The library manager item.</param>
        public void WriteToItem(ILibManItem lmi)
        {
            IExtendedLibManItemAttributes attributes1 = lmi as IExtendedLibManItemAttributes;
            IExtendedLibManItemAttributes2 attributes2 = lmi as IExtendedLibManItemAttributes2;
            IExtendedLibManItemAttributes3 attributes3 = lmi as IExtendedLibManItemAttributes3;
            IExtendedLibManItemAttributes4 attributes4 = lmi as IExtendedLibManItemAttributes4;
            IExtendedLibManItemAttributes5 attributes5 = lmi as IExtendedLibManItemAttributes5;

            // A flag whose interface is absent is dropped without error, so writing to an item
            // that lacks an interface loses that flag's value.
            if (attributes1 != null)
            {
                attributes1.HideWhenReferencedAsDependency = this.HideWhenReferencedAsDependency;
                attributes1.PublishSymbolsInContainer = this.PublishSymbolsInContainer;
            }
            if (attributes2 != null)
                attributes2.SystemLibrary = this.SystemLibrary;
            if (attributes3 != null)
                attributes3.LinkAllContent = this.LinkAllContent;
            if (attributes4 != null)
                attributes4.QualifiedOnly = this.QualifiedOnly;
            if (attributes5 != null)
                attributes5.Optional = this.Optional;
        }

        /// <summary>
        /// Null or an object that is not this type is never equal; otherwise all six flags must
        /// match.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExtendedLibManItemAttributes other = obj as ExtendedLibManItemAttributes;
            return other != null &&
                other.HideWhenReferencedAsDependency == this.HideWhenReferencedAsDependency &&
                other.LinkAllContent == this.LinkAllContent &&
                other.Optional == this.Optional &&
                other.PublishSymbolsInContainer == this.PublishSymbolsInContainer &&
                other.QualifiedOnly == this.QualifiedOnly &&
                other.SystemLibrary == this.SystemLibrary;
        }

        public override int GetHashCode()
        {
            // Starts from the type's hash and XORs in one fixed constant per set flag; e.g. with
            // only Optional and QualifiedOnly set, the result is the type hash XOR those two
            // constants. Equal instances therefore always hash alike.
            int hashCode = GetType().GetHashCode();
            if (this.HideWhenReferencedAsDependency)
                hashCode ^= 1204813993;
            if (this.LinkAllContent)
                hashCode ^= -1881721371;
            if (this.Optional)
                hashCode ^= -1412376807;
            if (this.PublishSymbolsInContainer)
                hashCode ^= -818850166;
            if (this.QualifiedOnly)
                hashCode ^= 552618075;
            if (this.SystemLibrary)
                hashCode ^= 1515808630;
            return hashCode;
        }
    }
}
