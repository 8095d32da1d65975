using System;
using System.IO;

namespace AntiBrowserSpy.Tests
{
    /// <summary>A folder under the system temp path that is deleted with the test.</summary>
    public sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "abs-tests", Guid.NewGuid().ToString("N"));

        public TempFolder() => Directory.CreateDirectory(Path);

        public string File(string relativePath) => System.IO.Path.Combine(Path, relativePath);

        public void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
