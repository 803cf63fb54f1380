using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands.MultipleSelectionDialog;
using Xunit;

namespace PELTELOR.ElreVia.ObjectCommands.Tests
{
    /// <summary>The list-box item of the multiple-selection dialog, shown in a list box.</summary>
    public class MetaObjectStubListboxItemTests
    {
        class Stub : IMetaObjectStub
        {
            public Guid ObjectGuid => Guid.NewGuid();
            public int ProjectHandle => 0;
            public string Name => "PLC_PRG";
            public Guid ParentObjectGuid => Guid.Empty;
            public Guid[] SubObjectGuids => new Guid[0];
            public int Index => -1;
            public Type ObjectType => typeof(object);
            public IObjectProperty[] Properties => new IObjectProperty[0];
            public Guid Namespace => Guid.Empty;
            public Type[] EmbeddedObjectTypes => new Type[0];
        }

        [Fact]
        public void ListBoxShowsTheObjectName()
        {
            var item = new MetaObjectStubListboxItem(new Stub(), SystemIcons.Application);
            using (var listBox = new ListBox())
            {
                listBox.Items.Add(item);
                Assert.Equal("PLC_PRG", listBox.GetItemText(listBox.Items[0]));
            }
        }

        [Fact]
        public void ItemWithoutAStubShowsNull()
        {
            Assert.Equal("(null)", new MetaObjectStubListboxItem(null, null).TextToDisplay);
        }
    }
}
