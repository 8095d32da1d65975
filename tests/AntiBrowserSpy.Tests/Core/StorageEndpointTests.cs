using System.Collections.Generic;
using System.IO;
using TorroVia.Core.Endpoint;
using Xunit;

namespace AntiBrowserSpy.Tests.Core
{
    public class StorageEndpointTests
    {
        public class Stored
        {
            public string Name { get; set; } = "default";
            public Dictionary<string, int> Counts { get; set; } = new();
        }

        [Fact]
        public void WrittenDataIsReadBack()
        {
            using var folder = new TempFolder();
            var endpoint = new StorageEndpoint<Stored>(null, Path.Combine(folder.Path, "sub"), "store.json");

            Assert.True(endpoint.Write(new Stored { Name = "written", Counts = { ["a.example"] = 3 } }));

            Stored read = endpoint.Read();
            Assert.Equal("written", read.Name);
            Assert.Equal(3, read.Counts["a.example"]);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("{ this is not json")]
        [InlineData("null")]
        public void MissingBrokenOrEmptyFileGivesDefault(string? content)
        {
            using var folder = new TempFolder();
            if (content != null) File.WriteAllText(folder.File("store.json"), content);

            Stored read = new StorageEndpoint<Stored>(null, folder.Path, "store.json").Read();

            Assert.Equal("default", read.Name);
        }
    }
}
