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
    /// Runs the delete statements that initCommands lists for the browser's current profiles, in
    /// their order; clean when no check query returns a row. Missing databases are skipped.
    /// </summary>
    public class SqlCommandCleaningStrategy : CleaningStrategyBase
    {
        private readonly Action<List<CleaningCommand>, IBrowser> _initCommands;

        public SqlCommandCleaningStrategy(IBrowser browser, CleaningDataType cleaningDataType, Action<List<CleaningCommand>, IBrowser> initCommands, ICytaLin log)
            : base(browser, cleaningDataType, log)
        {
            _initCommands = initCommands;
        }

        private List<CleaningCommand> GetCommands()
        {
            var commands = new List<CleaningCommand>();
            _initCommands(commands, _browser);
            return commands.Where(c => File.Exists(c.DatabasePath)).ToList();
        }

        protected override bool DoCleanUp()
        {
            var result = true;
            foreach (var command in GetCommands())
            {
                try
                {
                    SqlHelper.ExecuteNonQuery(command.DatabasePath, command.DeleteCommand);
                }
                catch (SqliteException e) when (SqlHelper.IsMissingTable(e))
                {
                }
                catch (Exception e)
                {
                    _log?.Error($"Could not run {command.DeleteCommand} on {command.DatabasePath}", e);
                    result = false;
                }
            }

            return result;
        }

        protected override bool IsAllCleaned() => !GetCommands().Any(c => SqlHelper.QueryHasRecords(c.DatabasePath, c.CheckCommand, _log));
    }
}
