/*
 * Resolves application data files either from a plain data folder or from a zip archive inside it,
 * and returns their content as an XmlDocument, XmlReader, string, StreamReader or MemoryStream.
 * Both constructors look up the data, temp and bin folders through ApplicationInformation. The
 * second constructor can also switch on zip mode and name the archive; the Build methods that
 * return content then map a file-system path to an entry name by cutting it at the first "data",
 * turning backslashes into slashes, and removing "data/" and "/.". The archive object is created
 * by the second constructor or on first use of zippedFile, and DisposeZipFile releases it until
 * the next access recreates it. Temp files are tracked per brick id so they can be deleted later,
 * and static helpers gzip-compress strings to Base64 and back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CommonTools.Application;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Ionic.Zip;
using System.IO.IsolatedStorage;
using System.IO.Compression;

///<summary>
/// Manages the opening of files associated with any brick. 
/// This class is associated with opening of .xml files and .xsd schemas. 
/// Build the xmlDocument, XmlReaderSettings and XmlReader needed for deserialization process.
/// </summary>

namespace CommonTools.IO
{
    public class FilesManager : IFilesManager
    {
        /// <summary>
        /// Named zeros: _iStringZeroLength is the empty-id length tested in DeleteTempFiles, and
        /// _iNoitem is that method's starting count.
        /// </summary>
        int _iStringZeroLength = 0;
        int _iNoitem = 0;
        /// <summary>
        /// Keys passed with the vendor name and app id to ApplicationInformation.GetAppInformation
        /// to look up the data, bin and temp folders.
        /// </summary>
        const string _APP_DATA_KEY = "Data";
        const string _DEFAULT_VENDOR_NAME = "Zallanex Electric";
        const string _APP_BIN_KEY = "Bin";
        const string _APP_TEMP_KEY = "Temp";
        /// <summary>
        /// Subfolder of the bin folder; Initialize combines the two into BitmapsFolderAbsolutePath.
        /// </summary>
        const string _BITMAPS_FOLDER_PATH = "Bitmaps";
        public string DataFolderAbsolutePath
        {
           get { return _strDataFolderAbsolutePath; }
        }
        
        public string BinFolderAbsolutePath
        {
          get { return _strBinFolderAbsolutePath; }
        }

        public string BitmapsFolderAbsolutePath
        {
          get { return _strBitmapsFolderAbsolutePath; }
        }

        /// <summary>
        /// True only when the second constructor received true as the first element of its archive
        /// list. It makes the Build methods read from the archive, and it makes
        /// BuildXmlReaderSettings skip schema setup.
        /// </summary>
        public bool DataFolderZipped
        {
          get { return _bIsZipped; }
        }

        #region "Private variables"

        //Offline archived file list
        private Dictionary<string, List<string>> TempFile;
        private Dictionary<string, string> BrickPathInfo;

        private bool _bTempFoldersCreator;
        private string _strDataFolderAbsolutePath;
        private string _strBinFolderAbsolutePath;
        private string _strFileTempFolderAbsolutePath;
        private string _strBitmapsFolderAbsolutePath;
        /// <summary>
        /// Archive file name relative to the data folder. With the empty default,
        /// Path.Combine(dataFolder, zipfolderName) yields the data folder path itself.
        /// </summary>
        private string zipfolderName = string.Empty;

        //variable to store check if the Datafolder is in Zipped form or not
        private bool _bIsZipped;

        //Zip File instance
        private ZipFile _zippedFile;
        #endregion

        #region "ZipFile"
        /// <summary>
        /// Creates the archive object from the data folder and zipfolderName whenever none is held,
        /// so the getter never returns null. As a result, the null checks on zippedFile in the
        /// methods below still create the object on first use. After DisposeZipFile clears
        /// _zippedFile, the next access reopens the archive from the same path.
        /// </summary>
        ZipFile zippedFile
        {
            get
            {
                if (_zippedFile == null)
                {
                    _zippedFile = new Ionic.Zip.ZipFile(System.IO.Path.Combine(_strDataFolderAbsolutePath, zipfolderName));
                }
                return _zippedFile;
            }
        }
        #endregion

        #region "FilesManager constructors"
        /// <summary>
        ///      Constructor to instantiate FilesManager for the given application id
        /// </summary>
        public FilesManager(string appId)
        {
            // Folder paths come from the shared application information for this vendor and app
            // id. The instance stays in unzipped mode with an empty archive name.
            _strDataFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_DATA_KEY);
            _strFileTempFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_TEMP_KEY);
            Initialize(appId);
         
        }
        
        #endregion

        #region "Zip Files"/*Zip files Mofification*/
        ////Initialize the data folder and created the class with the instance of ZipFile.
        public FilesManager(string appId, object[] archiveFileList)
        {
            // Initialize only uses the bin path it sets itself, so it can run before the data and
            // temp paths below are assigned.
            Initialize(appId);
          // Check if the archive file list has values
          if (archiveFileList != null && archiveFileList.Length > 1)
          {
            // Zip mode needs a bool at index 0 and a non-null archive name at index 1. A list with
            // fewer than two elements, or with a non-bool first element, leaves the instance
            // unzipped with an empty name. For example, { true, "Data.zip" } turns zip mode on and
            // targets Data.zip in the data folder.
            if (archiveFileList[0] is bool && archiveFileList[1] != null)
            {
              _bIsZipped = (bool)archiveFileList[0];
              zipfolderName = archiveFileList[1] as string;
            }
          }

            _strDataFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_DATA_KEY);
            _strFileTempFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_TEMP_KEY);
            // The archive object is created here at once instead of waiting for the lazy
            // zippedFile getter, even when zip mode stayed off.
            _zippedFile = new Ionic.Zip.ZipFile(System.IO.Path.Combine(_strDataFolderAbsolutePath, zipfolderName));
        }

        #endregion

        #region "Constructor and destructor
        /// <summary>
        /// Shared by both constructors: creates the empty per-brick temp-file map and the path map,
        /// and derives the bin and bitmaps folder paths.
        /// </summary>
        void Initialize(string appId)
        {
            BrickPathInfo = new Dictionary<string, string>();
            TempFile = new Dictionary<string, List<string>>();
            _strBinFolderAbsolutePath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_BIN_KEY);
            _strBitmapsFolderAbsolutePath = Path.Combine(_strBinFolderAbsolutePath, _BITMAPS_FOLDER_PATH);
        }

        /// <summary>
        /// unarchive the list of archived file using the the archive manager common library
        /// </summary>
        void Unarchive(string[] archiveFileList)
        {
            //Unarchived the file with the help of ArchiveManager
            foreach (string archivefile in archiveFileList)
            {
                // Each listed archive name is resolved against the bin folder and unpacked into
                // the "data" subfolder of the data folder.
                ArchiveManager.Unarchive(Path.Combine(_strBinFolderAbsolutePath, archivefile), Path.Combine(_strDataFolderAbsolutePath, Constants.Data));
            }
        }

        /// <summary>
        /// Runs when the instance is garbage-collected. When _bTempFoldersCreator is set, it
        /// recursively deletes both the data folder and the temp folder with all their contents.
        /// </summary>
        ~FilesManager()
        {
            if (_bTempFoldersCreator)
            {
                //Delete data and Temp Directory with files
                Directory.Delete(_strDataFolderAbsolutePath, true);
                Directory.Delete(_strFileTempFolderAbsolutePath, true);
            }
        }
        #endregion

        /// <summary>
        /// The method to create random temp files
        /// </summary>
        public string CreateTempFile(string fileName, string brickFullIdPath)
        {
            // The file gets a random name from Path.GetRandomFileName inside the temp folder.
            string filePath = Path.Combine(_strFileTempFolderAbsolutePath, Path.GetRandomFileName());

            // The path is registered under the brick id before the file is created, so
            // DeleteTempFiles still tries it even when creation fails.
            if (!TempFile.ContainsKey(brickFullIdPath))
            {
                List<string> fileList = new List<string>();
                TempFile.Add(brickFullIdPath, fileList);
            }
            TempFile[brickFullIdPath].Add(filePath);

            try
            {
                // File.Create returns an open stream; disposing it at once leaves an empty file
                // and releases the handle. On IOException the method returns an empty string
                // instead of the path.
                File.Create(filePath).Dispose();
            }
            catch (System.IO.IOException ioException)
            {
                filePath = string.Empty;
            }
            return filePath;
        }
        #region "API's to create the Xml schema specific objects (XmlDocument, XmlReader, XmlReaderSettings)"

        /// <summary>
        /// Build XmlDocument with the XML given buffer
        /// </summary>
        public XmlDocument BuildXmlDocument(string dataPath, XmlDocument document)
        {
            // In zip mode the path becomes an entry name. Example: C:\App\data\Models\a.xml is cut
            // at the first "data" to data\Models\a.xml, and backslashes become slashes to give
            // data/Models/a.xml. Removing every "data/" then leaves Models/a.xml, and removing
            // every "/." would turn Models/./a.xml into Models/a.xml.
            if (_bIsZipped && zippedFile != null && !String.IsNullOrEmpty(dataPath))
            {
                string zipEntryDatapath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.CharBackSlash) ? zipEntryDatapath.Replace(Constants.CharBackSlash, "/") : zipEntryDatapath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.CharFrontSlash) ? zipEntryDatapath.Replace(Constants.CharFrontSlash, string.Empty) : zipEntryDatapath;
                ZipEntry entry = zippedFile[zipEntryDatapath];
                if (entry == null)
                {
                    // Callers see a missing entry as ArgumentNullException; this single-string
                    // constructor stores the text as the parameter name.
                    throw new System.ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                }
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    entry.Extract(stream);
                    // Extract leaves the position at the end of the written bytes, so it is reset
                    // before Load reads from the start.
                    stream.Position = 0;
                    // Clearing XmlResolver stops Load from resolving external DTDs or entities.
                    document.XmlResolver = null;
                    document.Load(stream);
                }
            }
            else if (dataPath != null)
            {
                // Outside zip mode dataPath is loaded directly as a file path or URI. A null path
                // returns the document untouched.
                document.XmlResolver = null;
                document.Load(dataPath);
            }
            return document;
        }

        /// <summary>
        /// Method to validate and builds XmlDocumentReader settings
        /// </summary>
        public XmlReaderSettings BuildXmlReaderSettings(string schemaPath, ValidationEventHandler validationEventHandler)
        {
            // Comments, whitespace and processing instructions are skipped and character checking
            // is off, whichever mode is active.
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;
            readerSettings.IgnoreProcessingInstructions = true;
            readerSettings.CheckCharacters = false;

            // Schema validation is set up only outside zip mode, or when the data folder path is
            // empty. In zip mode the settings come back without schemas, so XML read from the
            // archive is not validated.
            if (!_bIsZipped || String.IsNullOrEmpty(_strDataFolderAbsolutePath))
            {
                // A null target namespace makes the schema set use the schema's own
                // targetNamespace.
                readerSettings.Schemas.Add(null, schemaPath);
                if (validationEventHandler != null)
                {
                    readerSettings.ValidationEventHandler += validationEventHandler;
                }
                else
                {
                    // Without a caller handler, readerSettings_ValidationEventHandler is attached,
                    // which turns each reported validation event into an exception.
                    readerSettings.ValidationEventHandler += new ValidationEventHandler(readerSettings_ValidationEventHandler);
                }
                readerSettings.ValidationType = ValidationType.Schema;
                // CloseInput makes disposing the reader also close the stream it was created over.
                readerSettings.CloseInput = true;
            }
            return readerSettings;
        }

        /// <summary>
        /// Build XML reader settings with the multiple schema specified as absolute path.   
        /// </summary>
        public XmlReaderSettings BuildXmlReaderSettings(XmlReaderSettings readerSettings, ValidationEventHandler validationEventHandler, params string[] absolutSchemaPath)
        {
            // Adds each schema path to the caller's settings object, then modifies and returns
            // that same object. The same zip-mode rule as the single-schema overload decides
            // whether anything is added. A handler is attached on every call, so reusing one
            // settings object across calls stacks handlers.
            if ((!_bIsZipped || String.IsNullOrEmpty(_strDataFolderAbsolutePath)) && absolutSchemaPath != null)
            {
                foreach (string schema in absolutSchemaPath)
                {
                    // Combining with an empty first part returns schema unchanged, so each path
                    // must already be usable as given.
                    string path = System.IO.Path.Combine("", schema);
                    readerSettings.Schemas.Add(null, path);
                }

                if (validationEventHandler != null)
                {
                    readerSettings.ValidationEventHandler += validationEventHandler;
                }
                else
                {
                    readerSettings.ValidationEventHandler += new ValidationEventHandler(readerSettings_ValidationEventHandler);
                }

                readerSettings.ValidationType = ValidationType.Schema;
                readerSettings.CloseInput = true;
            }
            return readerSettings;
        }

        /// <summary>
        /// Xmls the reader settings_ validation event handler.
        /// </summary>
        void readerSettings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Any reported validation event stops reading. The message carries the original
            // exception text, and the exception surfaces from the XmlReader call that triggered
            // validation.
            throw new XmlSchemaValidationException("Error occured while parsing xml buffer : " + e.Exception);
        }

        /// <summary>
        /// Lists the files under one archive folder as file-system style paths, without checking
        /// zip mode. Example: for C:\App\data\Models the prefix is ZipEntry::Models/, so entry
        /// Models/a.xml comes back as C:\App\data\Models\a.xml. Directory entries are skipped.
        /// Files in deeper subfolders are included with their inner slashes kept, so
        /// Models/sub/b.xml becomes C:\App\data\Models\sub/b.xml.
        /// </summary>
        public string[] GetAbsoulteDataPathFromZip(string dataFolderPath)
        {
            List<string> dataFilesAbsolutePath = new List<string>();

            if (!String.IsNullOrEmpty(dataFolderPath) && zippedFile != null)
            {
                string dataPath = dataFolderPath.Substring(dataFolderPath.IndexOf(Constants.Data));
                dataPath = dataPath.Contains(Constants.CharBackSlash) ? dataPath.Replace(Constants.CharBackSlash, "/") : dataPath;
                dataPath = dataPath.Contains(Constants.DatawithEscChar) ? dataPath.Replace(Constants.DatawithEscChar, string.Empty) : dataPath;

                string stringToReplace = "ZipEntry::" + dataPath + "/";
                foreach (ZipEntry ze in zippedFile)
                {
                    // Matching relies on ZipEntry.ToString producing "ZipEntry::" followed by the
                    // entry name.
                    if (!ze.IsDirectory && ze.ToString().StartsWith(stringToReplace))
                    {
                        string filePath = ze.ToString().Replace(stringToReplace, dataFolderPath + Constants.CharBackSlash);

                        dataFilesAbsolutePath.Add(filePath);
                    }
                }
            }
            return dataFilesAbsolutePath.ToArray();
        }

        #endregion

        #region "API's for  XmlReader "
        /// <summary>
        /// Main XmlReader Builder. 
        /// To be used incase of reading from xsd schema file than from unity property.
        /// </summary>
        public XmlReader BuildXmlReader(string dataPath, XmlReaderSettings readerSettings)
        {
            XmlReader reader = null;
            if (_bIsZipped && !String.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string dataPathFromDataFolder = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                //check for Extra Data par. model node path
                string newPath;
                // Before mapping, one \ExtraDataParameterModel\.. segment kind or, failing that, a
                // \ParameterModel\.. segment is removed, which collapses the step into and back
                // out of that folder. Example: data\Models\ExtraDataParameterModel\..\x.xml
                // becomes data\Models\x.xml and then entry Models/x.xml.
                if (dataPathFromDataFolder.Contains(Constants.ExtraDataParameterModel))
                {
                    newPath = dataPathFromDataFolder.Replace(Constants.ExtraDataParameterModel, string.Empty);
                }//check for ParamModelPath
                else if (dataPathFromDataFolder.Contains(Constants.ParameterModel))
                {
                    newPath = dataPathFromDataFolder.Replace(Constants.ParameterModel, string.Empty);
                }
                else
                {
                    newPath = dataPathFromDataFolder;
                }
                // The stream is not disposed here because it becomes the reader's input. Whether
                // disposing the reader closes it depends on readerSettings.CloseInput.
                System.IO.MemoryStream memoryStreamObj = new System.IO.MemoryStream();
                string zipEntryDatapath = newPath.Contains(Constants.CharBackSlash) ? newPath.Replace(Constants.CharBackSlash, "/") : newPath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.CharFrontSlash) ? zipEntryDatapath.Replace(Constants.CharFrontSlash, string.Empty) : zipEntryDatapath;
                ZipEntry entry = zippedFile[zipEntryDatapath];
                if (entry == null)
                {
                    throw new System.ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                }
                entry.Extract(memoryStreamObj);
                memoryStreamObj.Position = 0;
                reader = XmlReader.Create(memoryStreamObj, readerSettings);
            }
            else if (dataPath != null)
                reader = XmlReader.Create(dataPath, readerSettings);

            // Null when dataPath is null, in either mode.
            return reader;
        }

        /// <summary>
        /// Releases the archive and clears the field. Any later method that reads zippedFile
        /// creates a new archive object from the same path.
        /// </summary>
        public void DisposeZipFile()
        {
            if (_zippedFile != null)
            {
                _zippedFile.Dispose();
                _zippedFile = null;
            }
        }

        //Reads the whole text of the file at the given path
        public string BuildStringReader(string dataPath)
        {
            string reader = null;
            if (_bIsZipped && !String.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                // Disposing the buffer at the end of the block is possible because ReadToEnd has
                // already copied all the text out.
                using (System.IO.MemoryStream memoryStreamObj = new System.IO.MemoryStream())
                {
                    // Unlike BuildXmlReader, the cut at "data" happens only when the path contains
                    // it, and no parameter-model segments are removed.
                    if (dataPath.Contains(Constants.Data))
                        dataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                    string zipEntryDatapath = dataPath.Contains(Constants.CharBackSlash) ? dataPath.Replace(Constants.CharBackSlash, "/") : dataPath;
                    zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                    zipEntryDatapath = zipEntryDatapath.Contains(Constants.CharFrontSlash) ? zipEntryDatapath.Replace(Constants.CharFrontSlash, string.Empty) : zipEntryDatapath;
                    ZipEntry entry = zippedFile[zipEntryDatapath];
                    if (entry == null)
                    {
                        throw new System.ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                    }
                    entry.Extract(memoryStreamObj);
                    memoryStreamObj.Position = 0;
                    // StreamReader detects a byte-order mark and otherwise decodes as UTF-8.
                    reader = new StreamReader(memoryStreamObj).ReadToEnd();
                }
            }
            else if (dataPath != null)
                reader = System.IO.File.ReadAllText(dataPath);
            // Null only when dataPath is null.
            return reader;
        }

        /// <summary>
        /// Build Stream reader for the file/folder name in dat path
        /// </summary>
        public StreamReader BuildStreamReader(string dataPath)
        {
            StreamReader reader = null;
            if (_bIsZipped && !String.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                // This memory stream is handed to the returned StreamReader, so disposing the
                // reader also disposes it.
                System.IO.MemoryStream memoryStreamObj = new System.IO.MemoryStream();
                if (dataPath.Contains(Constants.Data))
                    dataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string zipEntryDatapath = dataPath.Contains(Constants.CharBackSlash) ? dataPath.Replace(Constants.CharBackSlash, "/") : dataPath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.CharFrontSlash) ? zipEntryDatapath.Replace(Constants.CharFrontSlash, string.Empty) : zipEntryDatapath;
                ZipEntry entry = zippedFile[zipEntryDatapath];
                if (entry == null)
                {
                    throw new System.ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                }
                entry.Extract(memoryStreamObj);
                memoryStreamObj.Position = 0;
                reader = new StreamReader(memoryStreamObj);
            }
            else if (dataPath != null)
                reader = new StreamReader(dataPath);

            return reader;
        }

        /// <summary>
        /// Build Memory reader for the file/folder name in dat path
        /// </summary>
        public MemoryStream BuildMemoryReader(string dataPath)
        {
            // The result is never null. In zip mode it holds the extracted entry; otherwise it is
            // a stream over the file's bytes, and for a null dataPath it is empty. Position is 0
            // in each case, so callers can read at once.
            MemoryStream memoryStreamObj = new System.IO.MemoryStream();
            if (_bIsZipped && !String.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                if (dataPath.Contains(Constants.Data))
                    dataPath = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string zipEntryDatapath = dataPath.Contains(Constants.CharBackSlash) ? dataPath.Replace(Constants.CharBackSlash, "/") : dataPath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.CharFrontSlash) ? zipEntryDatapath.Replace(Constants.CharFrontSlash, string.Empty) : zipEntryDatapath;
                ZipEntry entry = zippedFile[zipEntryDatapath];
                if (entry == null)
                {
                    throw new System.ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                }
                entry.Extract(memoryStreamObj);
                memoryStreamObj.Position = 0;
            }
            else if (dataPath != null)
                memoryStreamObj = new MemoryStream(File.ReadAllBytes(dataPath));
            return memoryStreamObj;
        }

        /// <summary>
        /// unziping the zip folder to the data folder.
        /// </summary>
        public void UnzipFile(string dataPath)
        {
            // Does nothing outside zip mode or when the data folder path is empty. Unlike the read
            // methods, "/." is not removed from the entry name here.
            if (_bIsZipped && !String.IsNullOrEmpty(_strDataFolderAbsolutePath) && zippedFile != null)
            {
                string dataPathFromDataFolder = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string zipEntryDatapath = dataPathFromDataFolder.Contains(Constants.CharBackSlash) ? dataPathFromDataFolder.Replace(Constants.CharBackSlash, "/") : dataPathFromDataFolder;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                ZipEntry entry = zippedFile[zipEntryDatapath];
                if (entry == null)
                {
                    throw new System.ArgumentNullException("File not found inside the Zipped Folder. Zip Entry is Null...");
                }

                if (!Directory.Exists(Path.Combine(_strDataFolderAbsolutePath, Constants.Data)))
                {
                    Directory.CreateDirectory(Path.Combine(_strDataFolderAbsolutePath, Constants.Data));
                }
                // Extract writes under the "data" subfolder using the entry's own relative name,
                // so Models/a.xml lands at dataFolder\data\Models\a.xml. Any existing file there
                // is overwritten silently.
                entry.Extract(Path.Combine(_strDataFolderAbsolutePath, Constants.Data), ExtractExistingFileAction.OverwriteSilently);
            }
        }

        /// <summary>
        /// Extract Zip folder contents to Isolated storage
        /// </summary>
        public string[] ExtractFileToIsoLatedStorage(string srcdataPath)
        {
            string[] fileNameArray = new string[2];
            // The isolated-storage file gets a random name, which is returned in element 1.
            string extractedFileName = System.IO.Path.GetRandomFileName();
            try
            {
                System.IO.IsolatedStorage.IsolatedStorageFile _File = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();
                System.IO.IsolatedStorage.IsolatedStorageFileStream tempfile = new System.IO.IsolatedStorage.IsolatedStorageFileStream(extractedFileName, FileMode.Create, _File);
                // The disk path of the isolated-storage file is read by reflection from the
                // non-public m_FullPath field. If that field is not found, element 0 stays null
                // and nothing is copied, but element 1 still carries the name.
                System.Reflection.FieldInfo _field = tempfile.GetType().GetField("m_FullPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (_field != null)
                {
                    string fileAbsolutePath = _field.GetValue(tempfile).ToString();
                    // The whole source is copied through one buffer: from the archive in zip mode,
                    // from disk otherwise. The isolated file stream is disposed once the bytes are
                    // written.
                    MemoryStream strmObj = this.BuildMemoryReader(srcdataPath);
                    byte[] buffer = new byte[strmObj.Length];
                    strmObj.Read(buffer, 0, (int)strmObj.Length);
                    tempfile.Write(buffer, 0, (int)strmObj.Length);
                    strmObj.Close();
                    tempfile.Dispose();
                    fileNameArray[0] = fileAbsolutePath;
                }
                fileNameArray[1] = extractedFileName;

            }
            catch (Exception e)
            {
                // throw; rethrows the exception with its original stack trace.
                throw;
            }
            return fileNameArray;
        }

        /// <summary>
        ///  Extract Zip folder contents to Isolated storage with particular file name
        /// </summary>
        public string[] ExtractFileToIsoLatedStorage(string srcdataPath, string fileName)
        {
            string[] fileNameArray = new string[2];
            try
            {
                System.IO.IsolatedStorage.IsolatedStorageFile _File = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();
                // Works like the overload above but uses the caller's file name. FileMode.Create
                // overwrites an existing isolated file of that name.
                System.IO.IsolatedStorage.IsolatedStorageFileStream tempfile = new System.IO.IsolatedStorage.IsolatedStorageFileStream(fileName, FileMode.Create, _File);
                System.Reflection.FieldInfo _field = tempfile.GetType().GetField("m_FullPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (_field != null)
                {
                    string fileAbsolutePath = _field.GetValue(tempfile).ToString();
                    MemoryStream strmObj = this.BuildMemoryReader(srcdataPath);
                    byte[] buffer = new byte[strmObj.Length];
                    strmObj.Read(buffer, 0, (int)strmObj.Length);
                    tempfile.Write(buffer, 0, (int)strmObj.Length);
                    strmObj.Close();
                    tempfile.Dispose();
                    fileNameArray[0] = fileAbsolutePath;
                }
                fileNameArray[1] = fileName;

            }
            catch (Exception e)
            { throw; }
            return fileNameArray;
        }

        public void DeleteIsolatedStorageFile(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                System.IO.IsolatedStorage.IsolatedStorageFile file = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();
                // GetFileNames treats filename as a search pattern, so the equality test below
                // restricts deletion to the exact name.
                string[] isoFiles = file.GetFileNames(filename);
                foreach (string isoFileName in isoFiles)
                {
                    if (isoFileName == filename)
                    {
                        try
                        {
                            file.DeleteFile(filename);
                        }
                        catch (IsolatedStorageException e)
                        {
                            //Isolated storage cannot be deleted since file is in use
                        }
                    }
                }
            }

        }
        #endregion

        #region "Data path and file path verifier API's. "

        ///<summary>
        /// Checks the given zip data path or not. returns true if it is exists else false.
        ///</summary>
        public bool IsFileExist(string dataPath)
        {
            bool isFileExist = false;
            // Checks only the archive, whatever the zip mode, after the same parameter-model
            // segment removal as BuildXmlReader. Example: data\Models\ParameterModel\..\p.xml is
            // looked up as Models/p.xml. "/." is not removed here.
            if (!String.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string dataPathFromDataFolder = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                if (dataPathFromDataFolder.Contains(Constants.ExtraDataParameterModel))
                {
                    dataPathFromDataFolder = dataPathFromDataFolder.Replace(Constants.ExtraDataParameterModel, string.Empty);
                }
                else if (dataPathFromDataFolder.Contains(Constants.ParameterModel))
                {
                    dataPathFromDataFolder = dataPathFromDataFolder.Replace(Constants.ParameterModel, string.Empty);
                }

                string zipEntryDatapath = dataPathFromDataFolder.Contains(Constants.CharBackSlash) ? dataPathFromDataFolder.Replace(Constants.CharBackSlash, "/") : dataPathFromDataFolder;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                if (zippedFile[zipEntryDatapath] != null)
                {
                    isFileExist = true;
                }
            }
            return isFileExist;
        }

        ///<summary>
        /// Checks the given zip data path or not. returns true if it is exists else false.
        ///</summary>
        public bool IsDirectoryExist(string dataPath)
        {
            bool isExist = false;
            if (!String.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string dataPathFromDataFolder = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string zipEntryDatapath = dataPathFromDataFolder.Contains(Constants.CharBackSlash) ? dataPathFromDataFolder.Replace(Constants.CharBackSlash, "/") : dataPathFromDataFolder;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                ZipEntry entry = zippedFile[zipEntryDatapath];
                // True only when the archive holds an explicit directory entry under the mapped
                // name; a file entry of that name gives false.
                if (entry != null && entry.IsDirectory)
                {
                    isExist = true;
                }
            }
            return isExist;
        }

        /// <summary>
        /// Determines whether given data path is a directory or not.
        /// </summary>
        /// <returns>
        /// <c>true</c> if is directoty is  given data path; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDirectory(string dataPath)
        {
            bool isDataPathDir = false;
            if (!String.IsNullOrEmpty(dataPath) && zippedFile != null)
            {
                string dataPathFromDataFolder = dataPath.Substring(dataPath.IndexOf(Constants.Data));
                string zipEntryDatapath = dataPathFromDataFolder.Contains(Constants.CharBackSlash) ? dataPathFromDataFolder.Replace(Constants.CharBackSlash, "/") : dataPathFromDataFolder;
                zipEntryDatapath = zipEntryDatapath.Contains(Constants.DatawithEscChar) ? zipEntryDatapath.Replace(Constants.DatawithEscChar, string.Empty) : zipEntryDatapath;
                // Needs no directory entry: it scans every entry and returns true as soon as one
                // name starts with the path plus a slash. Example: both Models and Models/ match
                // an entry Models/a.xml, while a file entry named exactly Models does not.
                foreach (ZipEntry entry in zippedFile)
                {
                    if (entry.ToString().StartsWith("ZipEntry::" + zipEntryDatapath.TrimEnd('/') + "/"))
                    {
                        isDataPathDir = true;
                        break;
                    }
                }
            }
            return isDataPathDir;
        }

        #endregion

        #region "Temp files data collector construtor "

        /// <summary>
        /// Deletes all the temperory files paths
        /// </summary>
        public int DeleteTempFiles(string brickFullId)
        {
            bool removeAll = false;
            int filesDeleted = _iNoitem;
            // An empty brickFullId deletes the temp files of every brick and clears the map. Any
            // other id must already be a key added by CreateTempFile, because
            // TempFile[brickFullId] throws KeyNotFoundException otherwise. A null id throws on
            // Length.
            if (brickFullId.Length == _iStringZeroLength)
            {
                removeAll = true;
            }

            if (!removeAll)
            {
                foreach (string tempFilePath in TempFile[brickFullId])
                {
                    try
                    {
                        // File.Delete does not throw for a missing file, so such paths are counted
                        // too. An IOException, such as a file still open, is swallowed and that
                        // file is not counted, but its path is still dropped from the map.
                        File.Delete(tempFilePath);
                        filesDeleted++;
                    }
                    catch (IOException ioException)
                    {
                    }
                }
                TempFile.Remove(brickFullId); 
            }
            else
            {
                foreach (KeyValuePair<string, List<string>> kvp in TempFile)
                {
                    foreach (string tempFilePath in kvp.Value)
                    {
                        try
                        {
                            File.Delete(tempFilePath);
                            filesDeleted++;
                        }
                        catch (IOException x)
                        {
                        }
                    }
                }
                TempFile.Clear();
            }
            return filesDeleted;
        }

        ///<summary>
        /// Used to generate the folder path of a file.
        ///</summary>
        public static string GetFolderPathOfFile(string filePath)
        {
            // Strips the last occurrence of the file name plus the one separator before it.
            // Example: in C:\dir\a.txt the name a.txt sits at index 7, the index drops to 6, and
            // Remove(6) gives C:\dir. For a bare a.txt the index is 0, nothing is stepped back,
            // and the result is empty.
            FileInfo fi = new FileInfo(filePath);
            int spltIndex = filePath.LastIndexOf(fi.Name);
            if (spltIndex > 0)
            {
                spltIndex--;
            }
            return filePath.Remove(spltIndex);
        }

        #endregion

        #region Compress-Uncompress APIs

        ///<summary>
        /// Compress the input string to Base64 encoded string
        ///</summary>
        public static string Compress(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            var memoryStream = new MemoryStream();
            // leaveOpen true keeps memoryStream usable after the GZipStream is disposed. Disposing
            // writes the final compressed block and footer, so the read below must come after this
            // block.
            using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true))
            {
                gZipStream.Write(buffer, 0, buffer.Length);
            }
            memoryStream.Position = 0;

            var compressedData = new byte[memoryStream.Length];
            memoryStream.Read(compressedData, 0, compressedData.Length);

            // The output is a 4-byte prefix holding the uncompressed UTF-8 byte count, in
            // BitConverter's platform byte order, followed by the gzip data, all Base64-encoded.
            // Example: for "abc" the prefix holds 3, which is 03 00 00 00 on a little-endian
            // machine.
            var gZipBuffer = new byte[compressedData.Length + 4];
            System.Buffer.BlockCopy(compressedData, 0, gZipBuffer, 4, compressedData.Length);
            System.Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gZipBuffer, 0, 4);
            return Convert.ToBase64String(gZipBuffer);
        }

        ///<summary>
        /// Uncompress the input Base64 encoded string to plain text
        ///</summary>
        public static string Decompress(string compressedText)
        {
            using (var memoryStream = new MemoryStream())
            {
                var gZipBuffer = Convert.FromBase64String(compressedText);
                // Reads the length prefix written by Compress, then copies only the bytes after it
                // into the stream for gzip.
                int dataLength = BitConverter.ToInt32(gZipBuffer, 0);
                memoryStream.Write(gZipBuffer, 4, gZipBuffer.Length - 4);

                var buffer = new byte[dataLength];
                memoryStream.Position = 0;
                using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                {
                    int totalRead = 0;
                    int bytesRead;
                    // Read may return fewer bytes than asked, so the loop continues until the
                    // buffer is full or the stream ends. If the data is shorter than the stored
                    // length, the remaining bytes stay zero and decode as NUL characters.
                    while (totalRead < buffer.Length && (bytesRead = gZipStream.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                    {
                        totalRead += bytesRead;
                    }
                }
                return Encoding.UTF8.GetString(buffer);
            }
        }
        #endregion

    }
}
