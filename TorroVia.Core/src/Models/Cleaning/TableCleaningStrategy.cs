using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CytaLin.Commons.Interfaces;
using Microsoft.Data.Sqlite;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// Deletes the rows of SQLite tables in every profile. A missing database or table counts as
    /// clean.
    /// </summary>
    public class TableCleaningStrategy : CleaningStrategyBase
    {
        private readonly CleaningTable[] _cleaningTables;

        public TableCleaningStrategy(IBrowser browser, CleaningDataType cleaningDataType, CleaningTable[] cleaningTables, ICytaLin log) : base(browser, cleaningDataType, log)
        {
            _cleaningTables = cleaningTables;
        }

        protected override bool DoCleanUp()
        {
            var result = true;
            foreach (var (databasePath, table) in GetExistingTables())
            {
                try
                {
                    SqlHelper.ExecuteNonQuery(databasePath, $"DELETE FROM {table.TableName}{GetWhere(table)}");
                }
                catch (SqliteException e) when (SqlHelper.IsMissingTable(e))
                {
                }
                catch (Exception e)
                {
                    _log?.Error($"Could not clean {table.TableName} in {databasePath}", e);
                    result = false;
                }
            }

            return result;
        }

        protected override bool IsAllCleaned()
        {
            return !GetExistingTables().Any(t => SqlHelper.QueryHasRecords(t.DatabasePath, $"SELECT 1 FROM {t.Table.TableName}{GetWhere(t.Table)} LIMIT 1", _log));
        }

        public override IEnumerable<string> GetToBeDeletedEntries(string columnName)
        {
            var entries = new List<string>();
            foreach (var (databasePath, table) in GetExistingTables())
            {
                try
                {
                    entries.AddRange(SqlHelper.ReadColumn(databasePath, $"SELECT {columnName} FROM {table.TableName}{GetWhere(table)}"));
                }
                catch (SqliteException e) when (SqlHelper.IsMissingTable(e))
                {
                }
                catch (Exception e)
                {
                    _log?.Error($"Could not read {table.TableName} in {databasePath}", e);
                }
            }

            return entries;
        }

        private IEnumerable<(string DatabasePath, CleaningTable Table)> GetExistingTables()
        {
            return _browser.GetProfiles()
                .SelectMany(profile => _cleaningTables.Select(table => (Path.Combine(profile.FullPath, table.DatabaseName), table)))
                .Where(t => File.Exists(t.Item1))
                .ToList();
        }

        private static string GetWhere(CleaningTable table)
        {
            var where = table.WhereClause?.Invoke();
            return string.IsNullOrWhiteSpace(where) ? string.Empty : $" WHERE {where}";
        }
    }
}
