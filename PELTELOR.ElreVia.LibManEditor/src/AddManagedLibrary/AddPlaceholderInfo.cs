// Missing code of part 141 (library manager editor), written for this build: a placeholder to add, as a batch command names it.
using System;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    /// <summary>
    /// "AddPlaceholderInfo" placeholder defaultResolution namespace redirection: a placeholder library with the library it
    /// is resolved with by default, the namespace (empty: the default) and a redirection of its resolution (empty: none).
    /// </summary>
    public class AddPlaceholderInfo : AbstractAddInfo
    {
        public const int NUM_BATCH_ARGUMENTS = 5;

        public AddPlaceholderInfo(string placeholder, string defaultResolution, string ns, string redirection)
            : base(ns)
        {
            Placeholder = placeholder;
            DefaultResolution = defaultResolution;
            Redirection = redirection;
        }

        public AddPlaceholderInfo(string[] batchCommand, string[] batchArguments)
            : base(batchArguments == null || batchArguments.Length != NUM_BATCH_ARGUMENTS ? null : AddLibraryInfo.NullIfEmpty(batchArguments[3]))
        {
            if (batchArguments == null || batchArguments.Length != NUM_BATCH_ARGUMENTS)
                throw new ArgumentOutOfRangeException("batchArguments");
            Placeholder = batchArguments[1];
            DefaultResolution = batchArguments[2];
            Redirection = AddLibraryInfo.NullIfEmpty(batchArguments[4]);
        }

        public string Placeholder { get; }

        public string DefaultResolution { get; }

        public string Redirection { get; }

        public override string[] CreateBatchArguments()
        {
            return new[] { "AddPlaceholderInfo", Placeholder, DefaultResolution, Namespace ?? string.Empty, Redirection ?? string.Empty };
        }
    }
}
