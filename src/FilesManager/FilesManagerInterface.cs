/*
 * Declares the file-access contract that FilesManager implements: folder paths, temp-file
 * tracking, XML reader settings and readers, zip entry lookups, isolated-storage extraction and
 * archive release. Callers use it to read data the same way whether or not the data folder is
 * zipped.
 */
using System.Xml;
using System.Xml.Schema;
using System.IO;


namespace CommonTools.IO
{
    public interface IFilesManager 
    {
        string BinFolderAbsolutePath { get; }

        /// <summary>
        /// Temp files are grouped by brick id. DeleteTempFiles takes the same id, or an empty
        /// string to delete all.
        /// </summary>
        string CreateTempFile(string fileName, string brickFullIdPath);
        string DataFolderAbsolutePath { get; }
        bool DataFolderZipped { get; }
        string BitmapsFolderAbsolutePath { get; }
        int DeleteTempFiles(string brickFullId);
        System.Xml.XmlReaderSettings BuildXmlReaderSettings(string schemaPath, ValidationEventHandler validationState);
        void UnzipFile(string dataPath);
        string[] ExtractFileToIsoLatedStorage(string srcdataPath);
        string[] ExtractFileToIsoLatedStorage(string srcdataPath, string fileName);
        void DeleteIsolatedStorageFile(string filename);
        XmlReaderSettings BuildXmlReaderSettings(XmlReaderSettings readerSettings, ValidationEventHandler validationState, params string[] absolutSchemaPath);
        XmlReader BuildXmlReader(string dataPath, XmlReaderSettings readerSettings);
        XmlDocument BuildXmlDocument(string dataPath, XmlDocument document);
        string[] GetAbsoulteDataPathFromZip(string dataFolderPath);
        string BuildStringReader(string dataPath);
        StreamReader BuildStreamReader(string dataPath);
        bool IsFileExist(string dataPath);
        bool IsDirectoryExist(string dataPath);
        bool IsDirectory(string dataPath);
        MemoryStream BuildMemoryReader(string dataPath);
        void DisposeZipFile();
    }
}
