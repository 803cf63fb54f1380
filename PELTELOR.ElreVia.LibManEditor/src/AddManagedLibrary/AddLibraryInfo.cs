// Missing code of part 141 (library manager editor), written for this build: a library to add, as a batch command names it.
using System;

namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary
{
    /// <summary>"AddLibraryInfo" library namespace: a managed library by its display name, and the namespace to reference it under (empty: its default).</summary>
    public class AddLibraryInfo : AbstractAddInfo
    {
        public const int NUM_BATCH_ARGUMENTS = 3;

        public AddLibraryInfo(string library, string ns)
            : base(ns)
        {
            Library = library;
        }

        public AddLibraryInfo(string[] batchCommand, string[] batchArguments)
            : base(batchArguments == null || batchArguments.Length != NUM_BATCH_ARGUMENTS ? null : NullIfEmpty(batchArguments[2]))
        {
            if (batchArguments == null || batchArguments.Length != NUM_BATCH_ARGUMENTS)
                throw new ArgumentOutOfRangeException("batchArguments");
            Library = batchArguments[1];
        }

        public string Library { get; }

        public override string[] CreateBatchArguments()
        {
            return new[] { "AddLibraryInfo", Library, Namespace ?? string.Empty };
        }

        internal static string NullIfEmpty(string st)
        {
            return string.IsNullOrEmpty(st) ? null : st;
        }
    }
}
