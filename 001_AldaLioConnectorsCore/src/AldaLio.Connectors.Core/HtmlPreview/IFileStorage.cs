/*
 * Declares saving bytes under a file name and later reading and deleting them.
 */
using System.IO;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public interface IFileStorage
    {
        void Save(string fileName, byte[] content);

        Stream ReadAndDelete(string filename);
    }
}
