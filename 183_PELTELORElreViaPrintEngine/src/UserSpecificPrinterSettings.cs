/*
 * Exposes the user's per-project print choices (selected objects, title page, table of contents).
 * Every get and set goes straight through to UserProjectOptionsHelper, so nothing is cached here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.PrintEngine;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.PrintEngine
{
    class UserSpecificPrinterSettings : IUserSpecificPrinterSettings
    {
        #region IUserSpecificPrinterSettings Members

        public Guid[] DocumentProjectSelectedObjects
        {
            get
            {
                return UserProjectOptionsHelper.DocumentProjectSelectedObjects;
            }
            set
            {
                UserProjectOptionsHelper.DocumentProjectSelectedObjects = value;
            }
        }

        /// <summary>
        /// The interface version returns the same array, and copies an assigned sequence into a new
        /// array with ToArray; assigning null throws ArgumentNullException.
        /// </summary>
        IEnumerable<Guid> IUserSpecificPrinterSettings.DocumentProjectSelectedObjects
        {
            get
            {
                return UserProjectOptionsHelper.DocumentProjectSelectedObjects;
            }
            set
            {
                UserProjectOptionsHelper.DocumentProjectSelectedObjects = value.ToArray();
            }
        }

        public bool DocumentProjectTitlePage
        {
            get
            {
                return UserProjectOptionsHelper.DocumentProjectTitlePage;
            }
            set
            {
                UserProjectOptionsHelper.DocumentProjectTitlePage = value;
            }
        }

        public bool DocumentProjectTableOfContents
        {
            get
            {
                return UserProjectOptionsHelper.DocumentProjectTableOfContents;
            }
            set
            {
                UserProjectOptionsHelper.DocumentProjectTableOfContents = value;
            }
        }

        #endregion
    }
}
