using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using Xunit;

namespace PELTELOR.ElreVia.UnitConversionEditor.Tests
{
    public class UnitConversionEditorTests
    {
        [Fact]
        public void ObjectComparer_AcceptsUnitConversionObjectsWithoutSubObjects()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var comparer = (IObjectComparer)ComponentManager.Singleton.CreateInstance(new Guid("{112587B5-BC0D-401D-8B89-F2373DC69A8C}"));

            Assert.True(comparer.AcceptsObjectType(typeof(UnitConversions), null));
            Assert.False(comparer.AcceptsObjectType(typeof(UnitConversions), new[] { typeof(object) }));
            Assert.False(comparer.AcceptsObjectType(typeof(object), new Type[0]));
        }

        [Fact]
        public void RemoveConversion_IsUndoneThroughTheUndoManagerAtTheOldPlaceWithTheOldId()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int nProject = new Random().Next(1000, int.MaxValue);
            var conversions = new UnitConversions("A", "B", "C");
            Guid guidB = conversions.ConversionList[1].ConversionId;
            Guid guidObject = objectMgr.AddObject(nProject, Guid.Empty, Guid.Empty, conversions, "Conversions");
            using (var editor = new UnitConversionEditor(nProject, guidObject))
            {
                var action = new RemoveConversionUndoAction(editor, new[] { new ConversionNodeNameAndIndex("B", 1), new ConversionNodeNameAndIndex("Missing", 2) });
                IUndoManager undoManager = objectMgr.GetUndoManager(nProject);
                action.Redo();
                undoManager.AddAction(action);
                Assert.Equal(new[] { "A", "C" }, conversions.ConversionList.Select(c => c.Name));
                Assert.Equal(new[] { "A", "C" }, editor.ConversionNodeNames);

                undoManager.Undo();

                Assert.Equal(new[] { "A", "B", "C" }, conversions.ConversionList.Select(c => c.Name));
                Assert.Equal(guidB, conversions.ConversionList[1].ConversionId);
                Assert.Equal(new[] { "A", "B", "C" }, editor.ConversionNodeNames);
            }
        }
    }
}
