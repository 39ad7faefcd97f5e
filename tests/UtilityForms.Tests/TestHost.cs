// Shared test helpers: databank files for the DatabaseHelper2 stand-in.
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

// Tests share the host's static state (DatabaseHelper2.DefaultDatabasePath, ConfigHelper.SettingsFolder), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UtilityForms.Tests
{
    internal static class TestHost
    {
        /// <summary>
        /// Creates the SQLite file at path (and its folder) with every table of Databank.sql, empty, then runs rows
        /// (INSERT statements of the test), and writes the empty log files the code copies along: NAME_log.ldf as
        /// ModelBase.GetCustomizedDBPath names it and Name_log.ldf as the other callers do. Returns path.
        /// Example: DatabaseHelper2.DefaultDatabasePath = TestHost.CreateDatabank(dir + "/Default.MDF", "INSERT INTO ...;");
        /// </summary>
        public static string CreateDatabank(string path, string rows = "")
        {
            var folder = Path.GetDirectoryName(path);
            Directory.CreateDirectory(folder);
            var script = Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "Databank.sql");
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                new SqliteCommand(File.ReadAllText(script) + rows, connection).ExecuteNonQuery();
            }
            var name = Path.GetFileName(path);
            File.WriteAllText(Path.Combine(folder, name.ToUpper().Replace(".MDF", "_log.ldf")), "");
            File.WriteAllText(Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "_log.ldf"), "");
            return path;
        }
    }
}
