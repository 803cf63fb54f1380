/*
 * Bundles a compile event's arguments with the group editors of the current run. The constructor
 * rejects null for either one, and ApplicationGuid reads straight through to the wrapped
 * arguments.
 */
using CdsObjectsHelper.Editors;
using CodeBase.CommonInterfaces;
using CommunityToolkit.Diagnostics;
using System;

namespace Protocols
{
    /// <inheritdoc/>
    public class ExtendedCompileEventArgs : IExtendedCompileEventArgs
    {
        public ExtendedCompileEventArgs(PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs compileEventArgs, IGroupEditors groupEditors)
        {
            // Guard.IsNotNull throws ArgumentNullException naming the parameter, so an instance
            // never holds null in either property.
            Guard.IsNotNull(compileEventArgs, nameof(compileEventArgs));
            Guard.IsNotNull(groupEditors, nameof(groupEditors));

            this.CompileEventArgs = compileEventArgs;
            Editors = groupEditors;
        }

        /// <inheritdoc/>
        public Guid ApplicationGuid => CompileEventArgs.ApplicationGuid;

        /// <inheritdoc/>
        public PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs CompileEventArgs { get; }

        /// <inheritdoc/>
        public IGroupEditors Editors { get; }
    }
}
