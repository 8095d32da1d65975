using TorroVia.Core.Enums;

namespace TorroVia.Core.Models.Cleaning
{
    /// <summary>
    /// A folder, relative to a profile or the user data folder, and how it is cleaned.
    /// </summary>
    public sealed class FolderStrategy
    {
        public string FolderName { get; }
        public FolderStrategyType FolderStrategyType { get; }

        public FolderStrategy(string folderName, FolderStrategyType folderStrategyType = FolderStrategyType.DeleteContent)
        {
            FolderName = folderName;
            FolderStrategyType = folderStrategyType;
        }
    }
}
