using Microsoft.Data.Sqlite;

namespace AntiBrowserSpy.Tests
{
    /// <summary>The made-up profiles' SQLite databases.</summary>
    public static class TestDatabase
    {
        /// <summary>Creates the database if it is missing and runs the statements on it.</summary>
        public static void Run(string path, params string[] statements)
        {
            using var connection = new SqliteConnection($"Data Source={path};Pooling=False");
            connection.Open();
            foreach (var statement in statements)
            {
                using var command = connection.CreateCommand();
                command.CommandText = statement;
                command.ExecuteNonQuery();
            }
        }

        public static long Count(string path, string query)
        {
            using var connection = new SqliteConnection($"Data Source={path};Pooling=False");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = query;
            return (long)command.ExecuteScalar();
        }
    }
}
