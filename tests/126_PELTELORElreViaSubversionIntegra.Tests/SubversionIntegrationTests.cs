using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SubversionIntegration;
using Xunit;

namespace SubversionIntegration.Tests
{
    /// <summary>The integration as the host finds it (by the interfaces of part 126), on a project of the test's own.</summary>
    public class SubversionIntegrationTests
    {
        static ISvnIntegration9 Svn => (ISvnIntegration9)ComponentManager.Singleton.GetSystemInstance<ISvnIntegration>();

        static ISvnProjectServices17 Projects => (ISvnProjectServices17)Svn.ProjectServices;

        static ISvnObjectId Id(IProject project) => Svn.CommonServices.CreateObjectId(project.Handle, Guid.Empty);

        [Fact]
        public void ACommitOfOneWorkingCopyReachesAnotherByUpdate()
        {
            Uri repository = SvnHost.NewRepository();
            IProject mine = SvnHost.NewProject(SvnHost.NewFolder(), "Mine", "A", "B");
            Uri url = new Uri(repository, "trunk/Demo");
            Projects.ImportProject(mine.Handle, url, "import", null);
            int nTheirs = Projects.CheckoutProject(url, Svn.CommonServices.CreateRevision(SvnRevisionType.Head), SvnHost.NewFolder(), "Theirs", SvnCheckoutFlags.UpdateAsProject, default(PELTELOR.ElreVia.VersionCompatibilityManager.VersionUpdateFlags), null, new Guid[0]);
            Assert.Equal("A", SvnHost.Text(nTheirs, "A"));

            SvnHost.SetText(mine.Handle, "A", "changed");
            SvnHost.AddNote(mine.Handle, "C", "new");
            Assert.Equal(new[] { SvnStatus.NotVersioned, SvnStatus.Modified },
                Projects.GetStatus(Id(mine), SvnGetStatusFlags.IncludeUnversioned, SvnDepth.Infinity, null, null).Select(s => s.LocalContentStatus).OrderBy(s => s).ToArray());
            Projects.Commit(new[] { Id(mine) }, "change A, add C", false, false, SvnDepth.Infinity, null, null);

            Projects.Update(new[] { Svn.CommonServices.CreateObjectId(nTheirs, Guid.Empty) }, Svn.CommonServices.CreateRevision(SvnRevisionType.Head), SvnDepth.Infinity, false, null);
            Assert.Equal("changed", SvnHost.Text(nTheirs, "A"));
            Assert.Equal("new", SvnHost.Text(nTheirs, "C"));
            Assert.Equal("2", Projects.GetVersionSummary(nTheirs, null, null).VersionSummary);
        }

        [Fact]
        public void ACommitOfAnObjectChangedInTheRepositorySinceItsBaseIsOutOfDateAndTheUpdateMakesAConflict()
        {
            Uri url = new Uri(SvnHost.NewRepository(), "Demo");
            IProject mine = SvnHost.NewProject(SvnHost.NewFolder(), "Mine", "A");
            Projects.ImportProject(mine.Handle, url, "import", null);
            int nTheirs = Projects.CheckoutProject(url, null, SvnHost.NewFolder(), "Theirs", false, false, null);
            SvnHost.SetText(nTheirs, "A", "theirs");
            Projects.Commit(new[] { Svn.CommonServices.CreateObjectId(nTheirs, Guid.Empty) }, "theirs", false, false, null, null);

            SvnHost.SetText(mine.Handle, "A", "mine");
            Assert.Throws<SvnException>(() => Projects.Commit(new[] { Id(mine) }, "mine", false, false, null, null));
            Projects.Update(new[] { Id(mine) }, null, SvnDepth.Infinity, false, null);
            Assert.Equal(SvnStatus.Conflicted, Svn.StatusCache.GetStatus(mine.Handle, SvnHost.Find(mine.Handle, "A")).FileStatus);
            Assert.Equal("mine", SvnHost.Text(mine.Handle, "A"));

            Projects.Resolve(Id(mine), SvnResolution.TheirsFull, null);
            Assert.Equal("theirs", SvnHost.Text(mine.Handle, "A"));
            Assert.False(Projects.GetVersionSummary(mine.Handle, null, null).Modified);
        }

        [Fact]
        public void RevisionsOfCommandParametersAreReadBackAndOtherTextIsRefused()
        {
            var helper = (ISvnIntegrationCommandHelper2)Svn;
            foreach (ISvnRevision revision in new[] { Svn.CommonServices.CreateRevision(42L), Svn.CommonServices.CreateRevision(SvnRevisionType.Head), Svn.CommonServices.CreateRevision(new DateTime(2020, 5, 1, 8, 30, 0, DateTimeKind.Utc)) })
                Assert.True(revision.Equals(helper.RevisionFromCommandParameterRepresentation(helper.ToCommandParameterRepresentation(revision))));
            Assert.Throws<FormatException>(() => helper.RevisionFromCommandParameterRepresentation("-3"));
            Assert.Throws<FormatException>(() => helper.RevisionFromCommandParameterRepresentation("yesterday"));
        }
    }
}
