using System;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// A table of a SQLite database in the profile folder, with an optional condition on the rows
    /// to delete; the condition is built each time it is used.
    /// </summary>
    public sealed class CleaningTable
    {
        public string DatabaseName { get; }
        public string TableName { get; }
        public Func<string> WhereClause { get; }

        public CleaningTable(string databaseName, string tableName, Func<string> whereClause = null)
        {
            DatabaseName = databaseName;
            TableName = tableName;
            WhereClause = whereClause;
        }
    }
}
