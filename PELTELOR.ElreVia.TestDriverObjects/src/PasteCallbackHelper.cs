// Written for this build: collects what a structured view's paste tells (name conflicts and skipped objects) for the
// copy, move and paste actions (not shipped with 252).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    class PasteCallbackHelper
    {
        readonly List<PasteConflict> _conflicts = new List<PasteConflict>();
        readonly List<string> _skipped = new List<string>();

        public ICollection<PasteConflict> PasteConflicts
        {
            get { return _conflicts; }
        }

        /// <summary>The skipped objects: their dotted path where the source object still exists, else their guid.</summary>
        public ICollection<string> SkippedObjects
        {
            get { return _skipped; }
        }

        public void StructuredViewPasteConflictEventHandler(object sender, StructuredViewPasteConflictEventArgs e)
        {
            _conflicts.Add(new PasteConflict(e.Name, e.ExistingObjectGuid));
        }

        public void StructuredViewPasteSkipEventHandler(object sender, StructuredViewPasteSkipEventArgs e)
        {
            string stName = e.ObjectGuid.ToString();
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null && APEnvironment.ObjectMgr.ExistsObject(project.Handle, e.ObjectGuid))
                stName = APEnvironment.ObjectMgr.GetDottedFullName(project.Handle, e.ObjectGuid);
            _skipped.Add(stName);
        }
    }
}
