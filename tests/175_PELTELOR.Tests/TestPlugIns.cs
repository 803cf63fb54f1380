using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CrossReferenceView;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.POUObject;

namespace CrossReferenceView.Tests
{
    /// <summary>The test's editor of POUs (found by the frame as an editor view factory): it keeps what it was asked to select.</summary>
    [TypeGuid("{8C1E5D2A-3B47-4F69-A0D1-6E2F7B9C4A35}")]
    public class TestEditorFactory : IEditorViewFactory
    {
        public IEditorView Create() => new TestEditor();
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) => typeof(IPOUObject).IsAssignableFrom(objectType);
    }

    public class TestEditor : UserControl, IEditorView, IView
    {
        public static readonly List<Tuple<long, int>> Selections = new List<Tuple<long, int>>();
        public IEditor Editor => null;
        public void Select(long nPosition, int nLength) => Selections.Add(Tuple.Create(nPosition, nLength));
    }

    /// <summary>A filter plug-in of the view: leaves out the nodes in the object named <see cref="HiddenObject"/>.</summary>
    [TypeGuid("{4F7A2C91-8D3E-4B56-9C1A-2E5D7F0B3C68}")]
    public class ObjectFilter : ICrossReferenceViewFilterProvider
    {
        public static string HiddenObject;
        public bool IsNodeToRemove(ICrossReferenceNode node) => node.MetaObject != null && node.MetaObject.Name == HiddenObject;
    }
}
