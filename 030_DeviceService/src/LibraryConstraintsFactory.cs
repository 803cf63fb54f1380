/*
 * Creates library excludes, filters and relationships, and provides shared defaults that restrict
 * nothing. The defaults are built once on first access through the factory registered in AP, not
 * necessarily this instance.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace DeviceService
{
    [TypeGuid("{b057c467-82c2-4d82-8a2c-8082bbec776a}")]
    internal class LibraryConstraintsFactory : ILibraryConstraintsFactory
    {
        public ILibraryExclude DefaultExcludeNoLibrary { get { return LazyDefaultExclusiveNoLibrary.Value; } }

        public ILibraryFilter DefaultFilterAnyLibrary { get { return LazyDefaultFilterAnyLibrary.Value; } }

        public ILibraryExclude CreateExclude(MatchLibraryCriteria matchLibrary, IEnumerable<string> excepts)
        {
            return new LibraryExclude(matchLibrary, excepts);
        }

        public ILibraryFilter CreateFilter(IEnumerable<ILibraryExclude> excludes)
        {
            return new LibraryFilter(excludes);
        }

        public ILibraryRelationship CreateRelationship(ILibraryFilter filter)
        {
            return new LibraryRelationship(filter);
        }

        /// <summary>
        /// The exclude's criterion matches no library and it has no excepts, so it never excludes
        /// anything.
        /// </summary>
        private static readonly Lazy<ILibraryExclude> LazyDefaultExclusiveNoLibrary = new Lazy<ILibraryExclude>(
            () => AP.LibraryConstraintsFactory.CreateExclude(company => { return false; }, null));

        /// <summary>
        /// A filter whose only exclude is the never-matching default, so every library passes it.
        /// </summary>
        private static readonly Lazy<ILibraryFilter> LazyDefaultFilterAnyLibrary = new Lazy<ILibraryFilter>(
            () =>  AP.LibraryConstraintsFactory.CreateFilter(new [] { AP.LibraryConstraintsFactory.DefaultExcludeNoLibrary }));
    }
}
