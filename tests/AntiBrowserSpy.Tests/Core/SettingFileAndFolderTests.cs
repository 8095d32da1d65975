using System.IO;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Core.Models.Cleaning;
using Xunit;

namespace AntiBrowserSpy.Tests.Core
{
    public class SettingFileAndFolderTests
    {
        [Fact]
        public void JsonPathsReadAndWriteQuotedNamesWildcardsArraysAndMissingParents()
        {
            using var folder = new TempFolder();
            var path = folder.File("Preferences");
            File.WriteAllText(path, "{\"sync\":{\"selected_types_per_account\":{\"a\":{\"sync.preferences\":false},\"b\":{\"sync.preferences\":true}}}," +
                                    "\"dual_layer_user_pref_store\":{\"user_selected_sync_types\":[\"bookmarks\",\"preferences\"]}}");
            ISettingFile file = new JsonSettingFile(path, null);
            const string perAccount = "sync.selected_types_per_account[*].\"sync.preferences\"";
            const string syncTypes = "dual_layer_user_pref_store.user_selected_sync_types";

            Assert.True(file.ReadBoolSetting(perAccount));
            Assert.True(file.WriteBoolSetting(perAccount, false));
            Assert.True(file.RemoveValueFromArray(syncTypes, "preferences"));
            Assert.True(file.WriteStringSetting("webrtc.ip_handling_policy", "disable_non_proxied_udp"));

            ISettingFile reread = new JsonSettingFile(path, null);
            Assert.False(reread.ReadBoolSetting(perAccount, true));
            Assert.Equal(new[] { "bookmarks" }, reread.ReadValuesFromArray(syncTypes));
            Assert.Equal("disable_non_proxied_udp", reread.ReadStringSetting("webrtc.ip_handling_policy"));
            Assert.Equal(7, reread.ReadIntSetting("missing.value", 7));
        }

        [Theory]
        [InlineData(FolderStrategyType.DeleteContent, true)]
        [InlineData(FolderStrategyType.Delete, false)]
        public void ClearFolderKeepsTheFolderOnlyWhenItsContentIsDeleted(FolderStrategyType type, bool folderKept)
        {
            using var folder = new TempFolder();
            var cache = folder.File("Cache");
            Directory.CreateDirectory(Path.Combine(cache, "sub"));
            File.WriteAllText(Path.Combine(cache, "sub", "data_0"), "x");

            Assert.False(FolderCleaningStrategy.IsFolderClean(cache, type));
            Assert.True(FolderCleaningStrategy.ClearFolder(cache, type, null));

            Assert.Equal(folderKept, Directory.Exists(cache));
            Assert.True(FolderCleaningStrategy.IsFolderClean(cache, type));
        }
    }
}
