namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tests
{
    /// <summary>
    /// A folder of its own under the temp path for one test's database files.
    /// </summary>
    internal sealed class TempFolder : IDisposable
    {
        public string Path { get; } = Directory.CreateTempSubdirectory("discovery-tests-").FullName;

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            try
            {
                Directory.Delete(Path, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
