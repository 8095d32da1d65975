using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using CytaLin.Commons.Interfaces;
using Microsoft.Data.Sqlite;

namespace TorroVia.Core.Helpers
{
    /// <summary>
    /// Runs SQL on a browser's SQLite database. Connections are not pooled, so no file stays open
    /// after a call. Values that a generated condition needs are registered with Parameter and
    /// bound to every command that names them.
    /// </summary>
    public static class SqlHelper
    {
        private static readonly List<object> _parameterValues = new List<object>();
        private static readonly Regex _parameterName = new Regex(@"\$value(\d+)\b");
        private const int _sqliteDbConfigDqsDml = 1013;

        /// <summary>
        /// The name of the parameter that stands for the value, e.g. $value0; one name per value.
        /// </summary>
        public static string Parameter(object value)
        {
            lock (_parameterValues)
            {
                var index = _parameterValues.IndexOf(value);
                if (index < 0)
                {
                    _parameterValues.Add(value);
                    index = _parameterValues.Count - 1;
                }

                return $"$value{index}";
            }
        }

        public static SqliteConnection OpenConnection(string databasePath, bool readOnly = false)
        {
            var builder = new SqliteConnectionStringBuilder
            {
                DataSource = databasePath,
                Mode = readOnly ? SqliteOpenMode.ReadOnly : SqliteOpenMode.ReadWrite,
                Pooling = false
            };
            var connection = new SqliteConnection(builder.ToString());
            connection.Open();
            // The browsers' SQLite takes "..." as a string literal; the bundled one only when told.
            SQLitePCL.raw.sqlite3_db_config(connection.Handle, _sqliteDbConfigDqsDml, 1, out _);
            return connection;
        }

        public static SqliteCommand CreateCommand(SqliteConnection connection, string sql)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            lock (_parameterValues)
            {
                foreach (Match match in _parameterName.Matches(sql))
                {
                    if (!command.Parameters.Contains(match.Value))
                    {
                        command.Parameters.AddWithValue(match.Value, _parameterValues[int.Parse(match.Groups[1].Value)]);
                    }
                }
            }

            return command;
        }

        public static int ExecuteNonQuery(string databasePath, string sql)
        {
            using var connection = OpenConnection(databasePath);
            using var command = CreateCommand(connection, sql);
            return command.ExecuteNonQuery();
        }

        public static List<string> ReadColumn(string databasePath, string sql)
        {
            var values = new List<string>();
            using var connection = OpenConnection(databasePath, true);
            using var command = CreateCommand(connection, sql);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                values.Add(reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0)));
            }

            return values;
        }

        /// <summary>
        /// Whether the query returns a row; a missing database or table has none.
        /// </summary>
        public static bool QueryHasRecords(string databasePath, string query, ICytaLin log)
        {
            if (!File.Exists(databasePath))
            {
                return false;
            }

            try
            {
                using var connection = OpenConnection(databasePath, true);
                using var command = CreateCommand(connection, query);
                using var reader = command.ExecuteReader();
                return reader.Read();
            }
            catch (SqliteException e) when (IsMissingTable(e))
            {
                return false;
            }
            catch (Exception e)
            {
                log?.Error($"Could not query {databasePath}", e);
                return true;
            }
        }

        public static bool IsMissingTable(SqliteException e) => e.Message.Contains("no such table", StringComparison.OrdinalIgnoreCase);
    }
}
