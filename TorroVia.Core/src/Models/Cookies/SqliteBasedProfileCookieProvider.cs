using System;
using System.Collections.Generic;
using System.IO;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cookies
{
    /// <summary>
    /// Reads the cookie hosts of one profile from its SQLite cookie database, read-only.
    /// </summary>
    public class SqliteBasedProfileCookieProvider : ICookieInformationProvider
    {
        private readonly string _databasePath;
        private readonly string _tableName;
        private readonly ColumnNames _columnNames;
        private readonly ICytaLin _log;

        public SqliteBasedProfileCookieProvider(string databasePath, string tableName, ColumnNames columnNames, ICytaLin log)
        {
            _databasePath = databasePath;
            _tableName = tableName;
            _columnNames = columnNames;
            _log = log;
        }

        public IEnumerable<string> GetCookieHosts()
        {
            if (!File.Exists(_databasePath))
            {
                return new List<string>();
            }

            try
            {
                return SqlHelper.ReadColumn(_databasePath, $"SELECT DISTINCT {_columnNames.Host} FROM {_tableName}");
            }
            catch (Exception e)
            {
                _log?.Error($"Could not read cookies from {_databasePath}", e);
                return new List<string>();
            }
        }
    }
}
