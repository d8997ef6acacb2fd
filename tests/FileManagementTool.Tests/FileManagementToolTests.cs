/*
 * Tests a file-management tool in three areas. The first is a global connection repository that
 * saves to a store file. The second is a runtime engine that walks the files of a source and
 * reports to an IRuntimeEngine sink. The third is the store-entry extension methods for validation
 * options, which the test reaches through reflection. Private helpers stand in for the host:
 * EntityFactory and Connection build entities whose header values come from the repository's
 * header service, LocalFolder lists sorted local files, and Counts records the engine's calls.
 * Each test gets its own temporary folder, created in the constructor and removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RALVANO.StrongTypes;
using RALVANO.StrongTypes.BpaApi;
using Tool;
using Tool.Controls;
using Tool.Runtime;
using Tool.Runtime.Interfaces;
using ToolHost;
using Xunit;

namespace FileManagementTool.Tests
{
    public class FileManagementToolTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh folder; the "N"
        /// format gives 32 hex digits with no hyphens.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "fmt-" + Guid.NewGuid().ToString("N"));

        public FileManagementToolTests() => Directory.CreateDirectory(_dir);

        /// <summary>
        /// The recursive delete also removes the store files and any output that a test writes
        /// under the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void GlobalConnectionsAreAddedListedUpdatedAndDeleted()
        {
            var storePath = Path.Combine(_dir, "store.bin");
            // The repository saves to the "global" entry of a file-backed store; the factory is
            // the one the Entity helper uses to wrap configurations.
            var repository = new GlobalConnectionRepository { InjectedStoreEntry = new StoreFile(storePath).GetEntry("global"), InjectedConnectionDataFactory = new EntityFactory() };

            var ftp = (ToolConnectionInfo)repository.NewConfiguration();
            ftp.Name = "Supplier FTP";
            repository.Add(Entity(repository, ftp));
            var second = new ToolConnectionInfo { Name = "Supplier FTP" };
            // A second configuration with the same Name is refused with ArgumentException, so the
            // repository holds at most one such connection.
            Assert.Throws<ArgumentException>(() => repository.Add(Entity(repository, second)));

            // A fresh store over the same file: the connection was saved.
            repository.InjectedStoreEntry = new StoreFile(storePath).GetEntry("global");
            var listed = repository.GetAll().Single();
            // The key comes from the header service via Connection.Key and must pass the
            // repository's own format check.
            Assert.True(repository.IsValidKeyFormat(listed.Header.Id.Key));
            Assert.Equal("Supplier FTP", listed.Header.DisplayName);

            ((ToolConnectionInfo)listed.Details.Configuration).Name = "Supplier SFTP";
            // Connection reads DisplayName from the configuration on each access, so the rename
            // shows after Update and a fresh GetAll.
            repository.Update(listed);
            Assert.Equal("Supplier SFTP", repository.GetAll().Single().Header.DisplayName);

            // After Delete, both Exists and GetAll must agree that the connection is gone.
            repository.Delete(listed.Header.Id);
            Assert.False(repository.Exists(listed.Header.Id));
            Assert.Empty(repository.GetAll());
        }

        [Fact]
        public void RuntimeEngineRunsTheActionOverLocalFiles()
        {
            File.WriteAllText(Path.Combine(_dir, "a.csv"), "1,2");
            File.WriteAllText(Path.Combine(_dir, "b.csv"), "12345");
            var counts = new Counts();
            // Counts is the sink that records what the engine reports, and LocalFolder is the file
            // source.
            var engine = new RuntimeEngine(counts, new LocalFolder(_dir, "*.csv"));

            // a.csv holds "1,2" (3 bytes), so Size > 3 is false and it logs a warning; b.csv holds
            // 5 bytes and counts one success.
            engine.Run(file =>
            {
                engine.StartProcessing(file, file.FileName, Path.Combine(_dir, "out"));
                if (file.Size > 3) engine.IncrementSuccessCount();
                else engine.LogWarning(1, file.FullPath + " is too small");
            });

            // Started holds the targetName arguments (file.FileName here), in the sorted order
            // that LocalFolder produced.
            Assert.Equal(new[] { "a.csv", "b.csv" }, counts.Started);
            Assert.Equal(1, counts.Success);
            // The message expected here shows that FullPath is the source folder joined with the
            // file name.
            Assert.Equal(new[] { Path.Combine(_dir, "a.csv") + " is too small" }, counts.Warnings);
        }

        [Fact]
        public void ValidationOptionsFallBackToTheOldStepFailSetting()
        {
            var store = new StoreFile(Path.Combine(_dir, "steps.bin"));
            // The extension class is found by its full name in the assembly of
            // FileValidationErrorOptions, and its static methods are invoked with a null target.
            var extensions = typeof(FileValidationErrorOptions).Assembly.GetType("Tool.IStoreEntryExtensions");
            Func<IStoreEntry, FileValidationErrorOptions> get = e => (FileValidationErrorOptions)extensions.GetMethod("GetFileValidationErrorOptions").Invoke(null, new object[] { e });

            // The two "old" entries set only StepFailValidOption, the older setting.
            var skipV1 = store.GetEntry("step:old skip");
            skipV1.SetField("StepFailValidOption", StepFailOptions.eskip);
            var abortV1 = store.GetEntry("step:old abort");
            abortV1.SetField("StepFailValidOption", StepFailOptions.Abort);
            // This entry has both settings, so the test can show that the newer option wins over
            // StepFailValidOption.
            var v2 = store.GetEntry("step:new");
            v2.SetField("StepFailValidOption", StepFailOptions.eskip);
            extensions.GetMethod("SetFileValidationErrorOptions").Invoke(null, new object[] { v2, FileValidationErrorOptions.Abort });

            // Worked mapping: eskip reads back as SkipFile, Abort as Abort, and an explicit new
            // setting of Abort overrides eskip.
            Assert.Equal(FileValidationErrorOptions.SkipFile, get(skipV1));
            Assert.Equal(FileValidationErrorOptions.Abort, get(abortV1));
            Assert.Equal(FileValidationErrorOptions.Abort, get(v2));
        }

        /// <summary>
        /// Uses the first supported key scope and the repository's BasicDataService as the header
        /// service for the new entity.
        /// </summary>
        private static IRalvanoToolConnectionEntity Entity(GlobalConnectionRepository repository, ToolConnectionInfo configuration) =>
            repository.InjectedConnectionDataFactory.CreateEntity(repository.GetAllSupportedKeyScopes().First(), configuration, repository.BasicDataService);

        // The host's connection objects: header values are read from the configuration on demand.
        private class EntityFactory : IRalvanoToolConnectionFactory
        {
            /// <summary>
            /// Returns a Connection that keeps the configuration object, so later edits to it show
            /// through the entity.
            /// </summary>
            public IRalvanoToolConnectionEntity CreateEntity(Guid keyScope, object configuration, IRalvanoToolConnectionHeaderService headerService) =>
                new Connection(keyScope, configuration, headerService);
        }

        /// <summary>
        /// One object serves as entity, header, id and details, and each view property returns
        /// this.
        /// </summary>
        private class Connection : IRalvanoToolConnectionEntity, IRalvanoToolConnectionHeader, IRalvanoToolConnectionId, IRalvanoToolConnectionDetails
        {
            private readonly IRalvanoToolConnectionHeaderService _service;

            public Connection(Guid scope, object configuration, IRalvanoToolConnectionHeaderService service)
            {
                KeyScope = scope;
                Configuration = configuration;
                _service = service;
            }

            public IRalvanoToolConnectionHeader Header => this;
            public IRalvanoToolConnectionDetails Details => this;
            public IRalvanoToolConnectionId Id => this;
            /// <summary>
            /// DisplayName and Key are worked out from Configuration on each read and are never
            /// cached.
            /// </summary>
            public string DisplayName => _service.GetDisplayNameFromConfiguration(Configuration);
            public Guid KeyScope { get; }
            public string Key => _service.GetKeyFromConfiguration(Configuration);
            public object Configuration { get; }
        }

        private class LocalFolder : IRuntimeSource
        {
            private readonly string _dir, _pattern;
            public LocalFolder(string dir, string pattern) { _dir = dir; _pattern = pattern; }
            /// <summary>
            /// Directory.GetFiles gives no fixed order, so the paths are sorted to make the run
            /// order a.csv then b.csv.
            /// </summary>
            public IEnumerable<ISourceFile> GetFiles() =>
                Directory.GetFiles(_dir, _pattern).OrderBy(f => f).Select(f => new LocalSourceFile(_dir, Path.GetFileName(f)));
        }

        /// <summary>
        /// LogError throws, so any error the engine reports fails the test; the warning and failure
        /// counters do nothing.
        /// </summary>
        private class Counts : IRuntimeEngine
        {
            public List<string> Started = new List<string>(), Warnings = new List<string>();
            public int Success;
            public void LogWarning(int code, string message) => Warnings.Add(message);
            public void LogError(int code, string message) => throw new InvalidOperationException(message);
            public void StartProcessing(ISourceFile file, string targetName, string targetDir) => Started.Add(targetName);
            public void IncrementSuccessCount() => Success++;
            public void DecrementSuccessCount() => Success--;
            public void IncrementWarningCount() { }
            public void DecrementWarningCount() { }
            public void IncrementFailureCount() { }
            public void DecrementFailureCount() { }
        }
    }
}
