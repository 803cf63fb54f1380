using System;
using System.Drawing;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using Xunit;

namespace PELTELOR.ElreVia.IECTextEditor.Tests
{
    public class EditorExtensionsTests
    {
        [TypeGuid("{217bc73e-759b-4a3c-bfa1-991c938a6541}")]
        class PrecompileCategory : IMessageCategory
        {
            public string Text { get { return "Precompile"; } }
            public Icon Icon { get { return null; } }
        }

        class Message : IMessage
        {
            public string Text { get; set; }
            public Severity Severity { get; set; }
            public int ProjectHandle { get; set; }
            public Guid ObjectGuid { get; set; }
            public long Position { get; set; }
            public short PositionOffset { get; set; }
            public short Length { get; set; }
        }

        /// <summary>
        /// A precompile error of the edited object is marked at its place in the text; the
        /// incremental search finds every place of the searched text (ignoring case).
        /// </summary>
        [Fact]
        public void PrecompileErrorsAreMarked_AndTheSearchFindsAllMatches()
        {
            using (var host = new EditorHost("IF bStart THEN\n\tnCount := nCount + 1;\nEND_IF"))
            {
                var storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
                storage.AddMessage(new PrecompileCategory(), new Message { Text = "Unknown\tvariable 'nCount'", Severity = Severity.Error, ProjectHandle = host.ProjectHandle, ObjectGuid = host.ObjectGuid, Position = host.Document.GetLineId(1), PositionOffset = 1, Length = 6 });

                MessageIndication indication = host.Editor.MessageIndicationController.GetMessageIndication(host.Document.GetLineStartOffset(1) + 3);
                Assert.Equal("Unknown variable 'nCount'", indication.Text);
                Assert.Null(host.Editor.MessageIndicationController.GetMessageIndication(0));

                // The search extension is internal to the editor's assembly (nothing in part 178 opens it yet).
                Type searchType = typeof(IECTextEditor).Assembly.GetType("PELTELOR.ElreVia.IECTextEditor.IncrementalSearchTextAreaExtension");
                object search = Activator.CreateInstance(searchType, true);
                const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                searchType.GetMethod("Initialize").Invoke(search, new object[] { host.Editor, Color.Yellow });
                searchType.GetProperty("SearchString", ANY).SetValue(search, "NCOUNT");
                searchType.GetMethod("DetermineAllMatches", ANY).Invoke(search, null);

                Assert.Equal(2, searchType.GetProperty("TotalMatchesInText").GetValue(search));
                Assert.Equal(host.Document.GetLineStartOffset(1) + 1, searchType.GetMethod("GetMatchX").Invoke(search, new object[] { 0 }));
            }
        }
    }
}
