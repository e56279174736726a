// Stand-in for the hub's cloud save server: keeps and returns saves by path, as files in a folder
// that is a setting.
using System.IO;

namespace Services
{
    public static class CloudStorage
    {
        public static string Folder = Path.Combine(Path.GetTempPath(), "tower-cloud");

        static string FileOf(string path) => Path.Combine(Folder, path + ".json");

        public static void Upload(string path, string json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileOf(path)));
            File.WriteAllText(FileOf(path), json);
        }

        /// <summary>The stored save, or null when the server holds none at that path.</summary>
        public static string Download(string path) => File.Exists(FileOf(path)) ? File.ReadAllText(FileOf(path)) : null;
    }
}
