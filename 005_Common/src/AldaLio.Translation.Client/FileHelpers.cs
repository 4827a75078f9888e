/*
 * Opens a new temporary file for exclusive read/write access; the file is deleted when the stream
 * is closed.
 */
using System.IO;

namespace AldaLio.Translation.Client {
    internal static class FileHelpers {
        public static FileStream OpenTemporaryFile () {
            return new FileStream (Path.GetTempFileName (), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
        }
    }
}
