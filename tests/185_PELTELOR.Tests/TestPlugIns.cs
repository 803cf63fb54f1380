using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace ProjectCompare.Tests
{
    // Plug-ins of this test assembly, which the host loads from the test bin/ folder.

    /// <summary>An object of a test project: a text, a comment (comment-relevant in comparisons) and a number.</summary>
    [TypeGuid("{5D2B8E41-7A63-4F0C-9B18-2E6D4C7A1F93}")]
    public class TextObject : IObject, ICloneable
    {
        [DefaultSerialization("Text")]
        [DefaultComparison("Text", ComparisonRelevance.TextRelevant)]
        public string Text = string.Empty;

        [DefaultSerialization("Comment")]
        [DefaultComparison("Comment", ComparisonRelevance.CommentRelevant)]
        public string Comment = string.Empty;

        /// <summary>Settings by name (compared, not stored).</summary>
        [DefaultComparison("Settings", ComparisonRelevance.TextRelevant)]
        public System.Collections.Hashtable Settings;

        public IMetaObject MetaObject { get; set; }

        public object Clone()
        {
            var clone = (TextObject)MemberwiseClone();
            clone.MetaObject = null;
            return clone;
        }
    }

    /// <summary>"test diffresult": writes the counts and labels of the open diff view, then closes the main window.</summary>
    [TypeGuid("{9C4E1A27-3B85-4D6F-A012-7E5C9B3D8F14}")]
    public class DiffResultCommand : IStandardCommand
    {
        public Guid Category => Guid.Empty;
        public string Name => "Diff result";
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "test", "diffresult" };
        public string[] CreateBatchArguments() => new string[0];
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => true;

        public void ExecuteBatch(string[] arguments)
        {
            Form form = SystemInstances.Engine.Frame.Form;
            IEmbeddedDiffViewer viewer = Host.OpenViewers().FirstOrDefault();
            Console.WriteLine(viewer == null ? "diff: none" : string.Format("diff: additions={0} deletions={1} changes={2} left={3} primary={4}",
                viewer.AdditionsCount, viewer.DeletionsCount, viewer.ChangesCount, viewer.LeftLabel,
                System.IO.Path.GetFileName(SystemInstances.Engine.Projects.PrimaryProject.Path)));
            form.BeginInvoke(new Action(form.Close));
        }
    }
}

namespace ProjectCompare.Tests
{
    /// <summary>Opens the tree diff view in the main window, as a caller of the frame does.</summary>
    [TypeGuid("{C1F9F023-ACF4-4C3F-9CD1-4F4BEC5D5763}")]
    public class TreeDiffViewFactory : PELTELOR.ElreVia.Core.Views.IViewFactory
    {
        public PELTELOR.ElreVia.Core.Views.IView Create() => new TreeDiffView();
    }

    /// <summary>A part (embedded object) of a test object.</summary>
    public class TextPart : IEmbeddedObject
    {
        public string Text;
        public IObject OwnerObject { get; set; }
        public string GetPositionText(long nPosition) => null;
    }

    /// <summary>A test object made of parts.</summary>
    public class PartsObject : IObject
    {
        public IEmbeddedObject[] EmbeddedObjects { get; set; }

        public IMetaObject MetaObject { get; set; }
    }

    /// <summary>The merger of text parts: equal texts don't differ; otherwise the part conflicts.</summary>
    [TypeGuid("{E3A1C6D8-52B7-4F94-8D0A-6B2F7C9E1A35}")]
    public class TextPartMerger : IEmbeddedObject3WayMerger
    {
        public bool AcceptsObjectType(Type embeddedObjectType) => embeddedObjectType == typeof(TextPart);

        public MergeFlags GetSupportedMergeFlags(Type embeddedObjectType) => MergeFlags.None;

        public MergeResult Merge(MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject) =>
            ((TextPart)destinationObject).Text == ((TextPart)incomingObject).Text ? MergeResult.NoDifferences : MergeResult.Conflict;

        public MergeResult Merge(MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject, IEmbeddedObject olderObject) =>
            Merge(flags, destinationObject, baseObject, incomingObject);
    }
}
