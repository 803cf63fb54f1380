// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleDeclObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The object that holds the declaration of a module (its text, see <see cref="MDeclReader"/>).</summary>
    [TypeGuid("{8D2E5F41-7B63-4A9C-B1E0-4C7F2A96D358}")]
    public class ModuleDeclObject : GenericObject2, IModuleDeclObject
    {
        readonly StandIn.TextDocument _text = new StandIn.TextDocument();

        public IMetaObject MetaObject { get; set; }

        public ITextDocument DeclText
        {
            get { return _text; }
        }

        [DefaultSerialization("DeclText")]
        public string DeclarationText
        {
            get { return _text.Text; }
            set { _text.Text = value ?? string.Empty; }
        }
    }
}
