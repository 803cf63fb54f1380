/*
 * Exclude entry: a library criterion that must not be null, plus an optional list of except
 * prefixes, which is stored as given and may be null.
 */
using System;
using System.Collections.Generic;

namespace DeviceService
{
    internal class LibraryExclude : ILibraryExclude
    {
        public LibraryExclude(MatchLibraryCriteria matchLibrary, IEnumerable<string> excepts)
        {
            if (matchLibrary == null)
            {
                throw new ArgumentNullException("matchLibrary");
            }

            MatchLibrary = matchLibrary;
            Excepts = excepts;
        }

        public MatchLibraryCriteria MatchLibrary { get; private set; }
        public IEnumerable<string> Excepts { get; private set; }
    }
}
