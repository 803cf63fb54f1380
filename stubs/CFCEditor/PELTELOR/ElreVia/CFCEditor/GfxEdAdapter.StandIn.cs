// Stand-in half of the host's CFC editor plug-in (type GfxEdAdapter.StandIn): compiled into part 008 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The adapter between the CFC editor's model and its graphical view (the host's half). The
    /// stand-in has no graphical view: it keeps the nesting of updates only.
    /// </summary>
    partial class GfxEdAdapter
    {
        readonly IHost _host;
        int _nUpdateDepth;

        public GfxEdAdapter(IHost host)
        {
            _host = host;
        }

        IHost Host
        {
            get { return _host; }
        }

        /// <summary>Whether an update is running (the view is not redrawn until it ends).</summary>
        bool IsUpdating
        {
            get { return _nUpdateDepth > 0; }
        }

        void BeginUpdate(bool bCompound)
        {
            _nUpdateDepth++;
        }

        void EndUpdate(bool bCompound)
        {
            if (_nUpdateDepth > 0)
                _nUpdateDepth--;
        }

        /// <summary>
        /// Makes the input pin of the element an in-out (or plain) input and marks it retain. The pins
        /// of the stand-in CFC model carry neither flag, so nothing changes.
        /// </summary>
        void MaybeChangeInputTypeOfComplexElement(long nElementId, int nInputIndex, bool bInOut, bool bByName, bool bRetain)
        {
        }

        public void Dispose()
        {
        }
    }
}
