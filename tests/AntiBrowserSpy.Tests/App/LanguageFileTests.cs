using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AlbeLix.Helpers;
using Xunit;

namespace AntiBrowserSpy.Tests.App
{
    /// <summary>
    /// The language dictionaries the build ships into the folder AbLanguage reads, read as XML:
    /// loading them as XAML needs WPF.
    /// </summary>
    public class LanguageFileTests
    {
        private static readonly XNamespace _x = "http://schemas.microsoft.com/winfx/2006/xaml";

        [Fact]
        public void EnglishAndGermanHoldTheSameKeysAndEveryTextTheMainProgramsXamlAsksFor()
        {
            var files = Directory.GetFiles(ApplicationPathHelper.GetLanguageFolderPath(), "*.xaml");
            var dictionaries = files.Select(XDocument.Load).ToDictionary(
                d => (string)d.Root!.Elements().Single(e => (string)e.Attribute(_x + "Key") == "LanguageMeta").Attribute("Culture"),
                d => d.Root!.Elements().Select(e => (string)e.Attribute(_x + "Key")).ToHashSet());
            Assert.Equal(new[] { "de-DE", "en-US" }, dictionaries.Keys.OrderBy(c => c));
            Assert.Equal(dictionaries["en-US"].OrderBy(k => k), dictionaries["de-DE"].OrderBy(k => k));

            var source = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(source, "AntiBrowserSpy", "src")))
            {
                source = Path.GetDirectoryName(source.TrimEnd(Path.DirectorySeparatorChar))!;
            }
            var asked = Directory.GetFiles(Path.Combine(source, "AntiBrowserSpy", "src"), "*.xaml", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"DynamicResource (AntiBrowserSpy\.[\w.]+)").Select(m => m.Groups[1].Value))
                .Distinct().ToList();
            Assert.True(asked.Count > 100);
            Assert.All(asked, k => Assert.Contains(k, dictionaries["en-US"]));
        }
    }
}
