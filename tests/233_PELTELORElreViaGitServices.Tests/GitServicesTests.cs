using System;
using System.IO;
using Repository = LibGit2Sharp.Repository;
using PELTELOR.ElreVia.Git.Services;
using Xunit;

namespace GitServices.Tests
{
    public class GitServicesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "git-services-" + Guid.NewGuid().ToString("N"));

        public GitServicesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            FileSystemService.DeleteDirectoryRecursive(_dir);
        }

        [Fact]
        public void GeneratedFileIsWrittenWithVersionHeaderReplacedOnlyByNewerVersionAndDeleted()
        {
            GitFilesService.UpdateGitFile(_dir, ".gitattributes", "* text", new Version(1, 0, 0, 0));
            GitFilesService.UpdateGitFile(_dir, ".gitattributes", "* binary", new Version(1, 0, 0, 0));
            Assert.Contains("DO NOT EDIT", File.ReadAllText(Path.Combine(_dir, ".gitattributes")));
            Assert.EndsWith("* text", File.ReadAllText(Path.Combine(_dir, ".gitattributes")));

            GitFilesService.UpdateGitFile(_dir, ".gitattributes", "* binary", new Version(1, 2, 0, 0));
            Assert.Equal(new Version(1, 2, 0, 0), GitFilesService.GetGitFileVersionFromFile(_dir, ".gitattributes"));
            Assert.EndsWith("* binary", File.ReadAllText(Path.Combine(_dir, ".gitattributes")));

            File.SetAttributes(Path.Combine(_dir, ".gitattributes"), FileAttributes.ReadOnly);
            GitFilesService.DeleteGitFile(_dir, ".gitattributes");
            Assert.Null(GitFilesService.GetGitFileVersionFromFile(_dir, ".gitattributes"));
        }

        [Fact]
        public void WorkingTreeIsValidOnlyWithRepositoryAndOutsideGitFolder()
        {
            string workingTree = Path.Combine(_dir, "tree");
            Directory.CreateDirectory(workingTree);
            Assert.Equal(FileSystemService.ValidationResult.NoGitRepositoryFolder, FileSystemService.IsValidExistingGitProjectStoragePath(workingTree));

            Repository.Init(workingTree);

            Assert.Equal(FileSystemService.ValidationResult.OK, FileSystemService.IsValidExistingGitProjectStoragePath(workingTree));
            Assert.Equal(FileSystemService.ValidationResult.DirectoryNotEmpty, FileSystemService.IsValidEmptyGitProjectStoragePath(workingTree));
            Assert.Equal(FileSystemService.ValidationResult.GitRepositoryFolder, FileSystemService.IsValidExistingGitProjectStoragePath(Path.Combine(workingTree, ".git", "x")));
            Assert.Equal(FileSystemService.ValidationResult.PathNotRooted, FileSystemService.IsValidGitProjectStoragePath("tree"));
        }

        [Fact]
        public void AnArchiveOfAFolderGivenWithATrailingSeparatorKeepsTheEntryNames()
        {
            string source = Path.Combine(_dir, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "c.txt"), "c");
            string zip = Path.Combine(_dir, "source.zip");
            string target = Directory.CreateDirectory(Path.Combine(_dir, "target")).FullName;

            FileSystemService.CreateZipArchive(source + Path.DirectorySeparatorChar, zip);
            FileSystemService.ExtractZipArchive(zip, target);

            Assert.Equal("c", File.ReadAllText(Path.Combine(target, "sub", "c.txt")));
        }
    }
}
