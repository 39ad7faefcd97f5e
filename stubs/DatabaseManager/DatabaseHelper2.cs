// Stands in for the host's DatabaseManager.DatabaseHelper2: runs the databank calls on SQLite files (Mono.Data.Sqlite).
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;

namespace DatabaseManager
{
    /// <summary>
    /// The last argument of every call picks the database: "" is the default databank at
    /// <see cref="DefaultDatabasePath"/>, anything else is the path of a database file.
    /// SQL passed in runs as written; SQL built here brackets names and takes values as parameters.
    /// </summary>
    public class DatabaseHelper2
    {
        public static DatabaseHelper2 Instance { get; } = new DatabaseHelper2();

        /// <summary>Path of the default databank file; set by the host.</summary>
        public static string DefaultDatabasePath { get; set; }

        public DataTable GetDataTable(string sql, string tableName, string db)
        {
            return Fill(new DataTable(tableName), sql, null, db);
        }

        public DataSet GetDataSet(string sql, string db)
        {
            var set = new DataSet();
            using (var connection = Open(db))
            using (var adapter = new SqliteDataAdapter(Command(sql, null, connection)))
                adapter.Fill(set);
            return set;
        }

        public DataTable GetEntireDataTable(string tableName, string db)
        {
            return Fill(new DataTable(tableName), "SELECT * FROM [" + tableName + "]", null, db);
        }

        public DataTable GetOrderedDataTable(string tableName, string orderColumn, string db)
        {
            return Fill(new DataTable(tableName), "SELECT * FROM [" + tableName + "] ORDER BY [" + orderColumn + "]", null, db);
        }

        public DataTable GetFilteredDataTable(string tableName, string column, object value, string db)
        {
            var parameters = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("@value", value) };
            return Fill(new DataTable(tableName), "SELECT * FROM [" + tableName + "] WHERE [" + column + "] = @value", parameters, db);
        }

        public DataTable GetDataTableUsingParameters(string tableName, string sql, List<KeyValuePair<string, object>> parameters, string db)
        {
            return Fill(new DataTable(tableName), sql, parameters, db);
        }

        // The three save calls write the table's pending changes (added, modified and deleted rows) and
        // accept them, so deleted rows leave the table. Names are always bracketed, so the flag is not needed.
        public void UpdateTableInDatabase(string tableName, string db, DataTable table, bool quoteNames)
        {
            Save(tableName, db, table);
        }

        public void InsertTableInDatabase(string tableName, string db, DataTable table, bool quoteNames)
        {
            Save(tableName, db, table);
        }

        public void DeleteTableInDatabase(string tableName, string db, DataTable table, bool quoteNames)
        {
            Save(tableName, db, table);
        }

        public void PerformCommandParameters(string sql, List<KeyValuePair<string, object>> parameters, string db)
        {
            using (var connection = Open(db))
                Command(sql, parameters, connection).ExecuteNonQuery();
        }

        /// <summary>Runs the INSERT and returns the new row's identity.</summary>
        public object AddItemAndGetNewID(string sql, List<KeyValuePair<string, object>> parameters, string db)
        {
            using (var connection = Open(db))
            {
                Command(sql, parameters, connection).ExecuteNonQuery();
                return Command("SELECT last_insert_rowid()", null, connection).ExecuteScalar();
            }
        }

        /// <summary>Runs the commands in one transaction; any failure rolls back and throws.</summary>
        public void PerformTransaction(List<string> commands, string db)
        {
            using (var connection = Open(db))
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var sql in commands)
                    Command(sql, null, connection).ExecuteNonQuery();
                transaction.Commit();
            }
        }

        /// <summary>The navigator tables of the default databank are named "Nav" + application name.</summary>
        public string GetNavPrefix(string appName)
        {
            return "Nav";
        }

        private static SqliteConnection Open(string db)
        {
            var path = (db == "" ? DefaultDatabasePath : db).Replace('\\', '/');
            var connection = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True");
            connection.Open();
            return connection;
        }

        private static SqliteCommand Command(string sql, List<KeyValuePair<string, object>> parameters, SqliteConnection connection)
        {
            var command = new SqliteCommand(sql, connection);
            if (parameters != null)
                foreach (var parameter in parameters)
                    command.Parameters.AddWithValue(parameter.Key, parameter.Value);
            return command;
        }

        private static DataTable Fill(DataTable table, string sql, List<KeyValuePair<string, object>> parameters, string db)
        {
            using (var connection = Open(db))
            using (var adapter = new SqliteDataAdapter(Command(sql, parameters, connection)))
                adapter.Fill(table);
            return table;
        }

        private static void Save(string tableName, string db, DataTable table)
        {
            using (var connection = Open(db))
            using (var adapter = new SqliteDataAdapter("SELECT * FROM [" + tableName + "]", connection))
            using (var builder = new SqliteCommandBuilder(adapter) { QuotePrefix = "[", QuoteSuffix = "]" })
                adapter.Update(table);
        }
    }
}
