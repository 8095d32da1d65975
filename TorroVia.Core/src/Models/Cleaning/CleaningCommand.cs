namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// A delete statement on a database and the query that returns no row once it has run.
    /// </summary>
    public sealed class CleaningCommand
    {
        public string DatabasePath { get; }
        public string DeleteCommand { get; }
        public string CheckCommand { get; }

        public CleaningCommand(string databasePath, string deleteCommand, string checkCommand)
        {
            DatabasePath = databasePath;
            DeleteCommand = deleteCommand;
            CheckCommand = checkCommand;
        }
    }
}
