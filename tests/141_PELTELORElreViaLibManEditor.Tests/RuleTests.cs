using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManEditor.Tests
{
    /// <summary>Rules the jobs rest on: states of references, what the tree shows, adding, undoing and removing references, the add commands' arguments.</summary>
    public class RuleTests
    {
        static readonly Guid EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        static readonly Guid EDIT_REDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
        static readonly Guid EDIT_DELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        static string Util => Host.Util;

        /// <summary>A library that is not installed is an error of its reference — unless the reference is optional.</summary>
        [Fact]
        public void MissingLibrary_IsAnErrorUnlessTheReferenceIsOptional()
        {
            using (var project = new LibManProject())
            {
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem("Gone, 1.0.0.0 (Acme)", -1));
                project.Add(lmo =>
                {
                    ILibManItem item = ((ILibManObject2)lmo).CreateManagedLibManItem("Maybe, 1.0.0.0 (Acme)", -1);
                    ((IExtendedLibManItemAttributes5)item).Optional = true;
                    return item;
                });
                LibManControl editor = project.Open();

                LibraryInfo gone = Tree.Row(editor, "Gone, 1.0.0.0 (Acme)");
                Assert.Equal(LibraryState.Unavailable, gone.State);
                Assert.Equal(LibraryErrorState.Error, gone.ErrorState);
                LibraryInfo maybe = Tree.Row(editor, "Maybe, 1.0.0.0 (Acme)");
                Assert.Equal(LibraryState.UnavailableOptional, maybe.State);
                Assert.Equal(LibraryErrorState.NoError, maybe.ErrorState);
            }
        }

        /// <summary>Hidden system libraries are still shown when they have an error, so that it is seen.</summary>
        [Fact]
        public void HiddenSystemLibrary_IsShownWhenItIsMissing()
        {
            string util = Util;
            using (var project = new LibManProject())
            {
                foreach (string name in new[] { util, "Gone, 1.0.0.0 (Acme)" })
                {
                    project.Add(lmo =>
                    {
                        ILibManItem item = ((ILibManObject2)lmo).CreateManagedLibManItem(name, -1);
                        ((IExtendedLibManItemAttributes2)item).SystemLibrary = true;
                        return item;
                    });
                }

                Assert.Equal(new[] { "Gone, 1.0.0.0 (Acme)" }, Tree.Names(project.Open()).ToArray());
            }
        }

        /// <summary>A library referenced already is not referenced twice: the user is warned and nothing is added.</summary>
        [Fact]
        public void AddingALibraryReferencedAlready_WarnsAndAddsNothing()
        {
            string util = Util;
            using (var project = new LibManProject())
            {
                LibManControl editor = project.Open();
                long first = editor.AddManagedLibraries(new[] { util }, new string[1], false).Single();
                long second = editor.AddManagedLibraries(new[] { util }, new string[1], false).Single();

                Assert.NotEqual(-1, first);
                Assert.Equal(-1, second);
                Assert.Single(project.Read.GetAllLibraries(false));
                Assert.Contains(Host.Messages.Shown, m => m.StartsWith("warning: ") && m.Contains(util));
            }
        }

        /// <summary>The editor keeps its own undo history: undo takes an added reference away, redo brings it back with its id.</summary>
        [Fact]
        public void UndoAndRedoOfTheEditor_TakeAwayAndRestoreAnAddedReference()
        {
            string util = Util;
            using (var project = new LibManProject())
            {
                LibManControl editor = project.Open();
                long id = editor.AddManagedLibraries(new[] { util }, new string[1], false).Single();

                Assert.True(editor.CanExecuteStandardCommand(EDIT_UNDO));
                editor.ExecuteStandardCommand(EDIT_UNDO);
                Assert.Empty(project.Read.GetAllLibraries(false));
                Assert.Empty(Tree.Names(editor));

                editor.ExecuteStandardCommand(EDIT_REDO);
                Assert.Equal(new[] { id }, project.Read.GetAllLibraries(false).Select(item => item.Id).ToArray());
                Assert.Equal(new[] { "Util (Acme)" }, Tree.Names(editor).ToArray());
            }
        }

        /// <summary>Delete removes the chosen references; a system library only when the user agrees (the default answer keeps it).</summary>
        [Fact]
        public void Delete_RemovesTheChosenReferencesButAsksForASystemLibrary()
        {
            string util = Util;
            TestFeatureSettings.Values["hide-system-libraries"] = false;
            try
            {
                using (var project = new LibManProject())
                {
                    project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem(util, -1));
                    project.Add(lmo =>
                    {
                        ILibManItem item = ((ILibManObject2)lmo).CreateManagedLibManItem("Gone, 1.0.0.0 (Acme)", -1);
                        ((IExtendedLibManItemAttributes2)item).SystemLibrary = true;
                        return item;
                    });
                    LibManControl editor = project.Open();

                    Tree.Select(editor, "Util (Acme)");
                    editor.ExecuteStandardCommand(EDIT_DELETE);
                    Tree.Select(editor, "Gone, 1.0.0.0 (Acme)");
                    editor.ExecuteStandardCommand(EDIT_DELETE);

                    Assert.Equal(new[] { "Gone, 1.0.0.0 (Acme)" }, project.Read.GetAllLibraries(false).Select(item => item.Name).ToArray());
                    Assert.Contains(Host.Messages.Shown, m => m.StartsWith("prompt: ") && m.Contains("Gone"));
                }
            }
            finally
            {
                TestFeatureSettings.Values.Clear();
            }
        }

        /// <summary>
        /// The add commands take groups of arguments ("AddLibraryInfo", library, namespace; "AddPlaceholderInfo", placeholder,
        /// default library, namespace, redirection); the older form names libraries and "#placeholder=library".
        /// </summary>
        [Fact]
        public void AddCommandArguments_GroupsAndTheOlderForm()
        {
            string util = Util;
            var parsed = AbstractAddInfo.ParseBatchArgumentsList(new[] { "libman", "add" },
                new[] { "AddLibraryInfo", util, "U", "AddPlaceholderInfo", "Axis", util, "", "" }).ToList();
            Assert.Equal(util, ((AddLibraryInfo)parsed[0]).Library);
            Assert.Equal("U", parsed[0].Namespace);
            Assert.Equal("Axis", ((AddPlaceholderInfo)parsed[1]).Placeholder);
            Assert.Null(parsed[1].Namespace);
            Assert.Throws<ArgumentException>(() => AbstractAddInfo.ParseBatchArgumentsList(new[] { "libman", "add" }, new[] { "AddLibraryInfo", util }));
            Assert.Null(AbstractAddInfo.ParseBatchArgumentsList(new[] { "libman", "add" }, new[] { util }));

            using (var project = new LibManProject())
            {
                project.Open();
                Host.Command("libman", "add").ExecuteBatch(util, "#Axis=" + util);

                ILibManItem[] items = project.Read.GetAllLibraries(false);
                Assert.Equal(util, items.OfType<IManagedLibManItem>().Single().Name);
                var placeholder = items.OfType<IPlaceholderLibManItem>().Single();
                Assert.Equal("Axis", placeholder.PlaceholderName);
                Assert.Equal(util, placeholder.DefaultResolution);
            }
        }
    }
}
