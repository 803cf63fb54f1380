using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TestRepositoryFileSystem.Tests
{
    public class FileSystemRepositoryTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "testrepo-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_dir))
                Directory.Delete(_dir, true);
        }

        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });

        /// <summary>The backend as the test manager finds it (host started): the plug-in type that makes file-system repositories.</summary>
        static ITestRepositoryFileSystemFactory Factory()
        {
            _ = s_host.Value;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRepositoryFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRepositoryFactory>(g))
                .OfType<ITestRepositoryFileSystemFactory>()
                .Single();
        }

        [Fact]
        public void FactoryCreatesOpensAndProbesRepositories()
        {
            ITestRepositoryFileSystemFactory factory = Factory();
            Directory.CreateDirectory(_dir);
            string stNew = Path.Combine(_dir, "new");
            factory.Create(stNew);

            Assert.True(factory.CheckLocation(stNew));
            ITestRepository repository = factory.Open(stNew);
            Assert.Equal(new Version(3, 0), repository.RepositoryVersion);
            Assert.False(repository.IsReadOnly);
            Assert.Throws<InvalidTestRepositoryException>(() => factory.Create(stNew));

            string stOld = Path.Combine(_dir, "old");
            Directory.CreateDirectory(stOld);
            File.WriteAllText(Path.Combine(stOld, "TestRepository.xml"), "<TestRepository repversion=\"1.0\" />");
            Exception reason;
            Assert.True(factory.ProbeLocation(stOld, out reason));
            Assert.IsType<ObsoleteButImportableTestRepositoryException>(reason);
            Assert.False(factory.CheckLocation(_dir));
        }

        [Fact]
        public void CategoriesAreKeptInTheIndexAndFoundAgainAfterReopening()
        {
            ITestRepositoryFileSystemFactory factory = Factory();
            ITestRepository repository = factory.Create(_dir);
            repository.RootCategories.Add("Motion").ChildCategories.Add("Axis");
            Assert.Throws<CannotAddCategoryException>(() => repository.RootCategories.Add("a.b"));

            ITestRepository reopened = factory.Open(_dir);
            ITestCategory axis = reopened.RootCategories["motion"].ChildCategories["Axis"];
            Assert.Equal("Motion.Axis", axis.FullName);
            Assert.Equal(1, reopened.RootCategories.Count);
            Assert.Equal(0, reopened.TestScripts.Count);
        }

        [Fact]
        public void CreateWizardRefusesARelativeLocation()
        {
            Directory.CreateDirectory(_dir);
            string stOld = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.GetDirectoryName(_dir);
            try
            {
                Type type = Factory().GetType().Assembly.GetType("PELTELOR.ElreVia.TestRepositoryFileSystem.CreateWizardDialog");
                using (var dialog = (Form)Activator.CreateInstance(type))
                {
                    Func<string, object> field = name => type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                    var errors = (ErrorProvider)field("_errorProvider");
                    var location = (TextBox)field("_locationTextBox");

                    type.GetProperty("RepositoryLocation").SetValue(dialog, Path.GetFileName(_dir));
                    Assert.NotEqual("", errors.GetError(location));
                    type.GetProperty("RepositoryLocation").SetValue(dialog, _dir);
                    Assert.Equal("", errors.GetError(location));
                }
            }
            finally
            {
                Environment.CurrentDirectory = stOld;
            }
        }

        /// <summary>Fix: a batch whose commit failed (the index read by another connection) kept its transaction open,
        /// so every later batch failed at its begin.</summary>
        [Fact]
        public void ABatchWhoseCommitFailsIsRolledBack()
        {
            Directory.CreateDirectory(_dir);
            string stDb = "Data Source=" + Path.Combine(_dir, "index.db") + ";Version=3;Default Timeout=1";
            MethodInfo batch = Factory().GetType().Assembly.GetType("PELTELOR.ElreVia.TestRepositoryFileSystem.SqliteHelper").GetMethod("ExecuteBatch", BindingFlags.Static | BindingFlags.NonPublic);
            using (var conn = new System.Data.SQLite.SQLiteConnection(stDb))
            using (var other = new System.Data.SQLite.SQLiteConnection(stDb))
            {
                conn.Open();
                other.Open();
                batch.Invoke(null, new object[] { conn, "CREATE TABLE t (n INTEGER);" });
                new System.Data.SQLite.SQLiteCommand("BEGIN; SELECT * FROM t;", other).ExecuteNonQuery();
                Assert.ThrowsAny<Exception>(() => batch.Invoke(null, new object[] { conn, "INSERT INTO t VALUES (1);" }));
                new System.Data.SQLite.SQLiteCommand("COMMIT;", other).ExecuteNonQuery();

                batch.Invoke(null, new object[] { conn, "INSERT INTO t VALUES (2);" });
                Assert.Equal(2L, new System.Data.SQLite.SQLiteCommand("SELECT SUM(n) FROM t;", other).ExecuteScalar());
            }
        }
    }
}
