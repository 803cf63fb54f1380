// Missing code of part 141 (library manager editor), written for this build: what the undo actions keep of a library reference to add it again.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>A library reference as the undo actions keep it: its kind, name, namespace, attributes and parameters.</summary>
    internal class LibraryItemSnapshot
    {
        public long Id;
        public string Name;
        public string Namespace;
        public bool Placeholder;
        public string DefaultResolution;
        public Guid ResolverGuid;
        public bool Managed;
        public Guid ProjectConverterFactoryGuid;
        public ExtendedLibManItemAttributes Attributes;
        public IDictionary<string, IExpression> ParameterValues;

        public static LibraryItemSnapshot Of(ILibManItem item)
        {
            var snapshot = new LibraryItemSnapshot
            {
                Id = item.Id,
                Name = item.Name,
                Namespace = item.Namespace,
                Attributes = ExtendedLibManItemAttributes.CreateFromItem(item),
            };
            var placeholder = item as IPlaceholderLibManItem;
            if (placeholder != null)
            {
                snapshot.Placeholder = true;
                snapshot.DefaultResolution = placeholder.DefaultResolution;
                snapshot.ResolverGuid = placeholder is IPlaceholderLibManItem2 ? ((IPlaceholderLibManItem2)placeholder).ResolverGuid : Guid.Empty;
            }
            snapshot.Managed = item is IManagedLibManItem;
            if (item is IConvertedLibManItem)
                snapshot.ProjectConverterFactoryGuid = ((IConvertedLibManItem)item).ProjectConverterFactoryGuid;
            if (item is ILibManItem3)
                snapshot.ParameterValues = new Dictionary<string, IExpression>(((ILibManItem3)item).GetParameterValues());
            return snapshot;
        }

        /// <summary>Adds the reference again (with its former id).</summary>
        public long AddTo(LibManControl control)
        {
            if (Placeholder)
                return control.DoAddPlaceholderLibrary(Id, Name, DefaultResolution, ResolverGuid, Namespace, Attributes);
            if (Managed)
                return control.DoAddManagedLibrary(Id, Name, Namespace, Attributes, ParameterValues, false);
            return control.DoAddUnmanagedLibrary(Id, Name, ProjectConverterFactoryGuid, Namespace, Attributes);
        }
    }
}
