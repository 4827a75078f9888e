/*
 * Stores files in the system temp folder. Save overwrites any file with the same name.
 * ReadAndDelete opens the file with no sharing, and the file is deleted when the returned stream
 * is closed.
 */
using System.IO;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public class TemporaryFileStorage : IFileStorage
    {
        public void Save(string fileName, byte[] content)
        {
            using (var stream = File.Open(Path.Combine(Path.GetTempPath(), fileName), FileMode.Create))
            {
                stream.Write(content, 0, content.Length);
            }
        }

        public Stream ReadAndDelete(string filename)
        {
            return new FileStream(Path.Combine(Path.GetTempPath(), filename), 
                FileMode.Open, FileAccess.Read, FileShare.None, 
                4096, FileOptions.DeleteOnClose);
        }
    }
}
