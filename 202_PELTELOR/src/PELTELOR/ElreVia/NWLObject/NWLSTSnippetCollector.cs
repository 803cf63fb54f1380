/*
 * Collects every ST snippet the base finder passes to ProcessSnippet, after the base handling.
 * Each snippet is inserted at the front, so STSnippets lists them in reverse order of processing.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    internal class NWLSTSnippetCollector : NWLItemFinder
    {
        private LList<ISTSnippet> _result = new LList<ISTSnippet>();

        public IList<ISTSnippet> STSnippets

        {
            get
            {
                return _result;
            }
        }

        public NWLSTSnippetCollector(long id): base(id)
        {

        }

        public override void ProcessSnippet(ISTSnippet snippet)
        {
            base.ProcessSnippet(snippet);
            _result.Insert(0,snippet);
        }
    }
}
