// Stand-in of the host (IDE core) type STSnippetEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.StaticAnalysis;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The editor of a piece of structured text shown read-only (created by its type guid): it holds the text as the
    /// structured text of an action in no project, which the text editor reads; there is nothing to change or save.
    /// </summary>
    [TypeGuid("{1D94AE03-E740-4FDF-B97E-5F583E7E5AFA}")]
    public class STSnippetEditor : ISTSnippetEditor, IEditor
    {
        readonly STSnippetAction _snippet = new STSnippetAction();
        readonly MetaObject _metaObject;

        public STSnippetEditor()
        {
            _metaObject = new MetaObject(null, -1, Guid.Empty, Guid.Empty, "Snippet", _snippet);
            _snippet.MetaObject = _metaObject;
        }

        public string STContent
        {
            get { return _snippet.Text; }
            set { _snippet.Text = value; }
        }

        /// <summary>A snippet belongs to no object: nothing to save.</summary>
        public void Save(bool bCommit)
        {
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }
        }

        public int ProjectHandle
        {
            get { return -1; }
        }

        /// <summary>The snippet (an action of structured text).</summary>
        public IMetaObject GetObjectToRead()
        {
            return _metaObject;
        }

        /// <summary>A snippet is read-only: null.</summary>
        public IMetaObject GetObjectToModify()
        {
            return null;
        }
    }
}
