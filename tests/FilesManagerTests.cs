/*
 * These xUnit tests check FilesManager against an application registered the way an installer
 * would register it, with real folders in a temp directory and a zip of the data folder. The
 * constructor builds the Data, Bin and Temp folders and the registry key, and Dispose removes
 * both. Files on disk and their zipped copies hold different contents, so each assertion shows
 * whether a read came from the folder or from the zip. Managers made with the zip arguments are
 * expected to serve disk-form paths from the zip entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Policy;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Ionic.Zip;
using Microsoft.Win32;
using Xunit;

namespace CommonTools.IO.Tests
{
    ///<summary>
    /// Each test registers an application of its own as its installer would, with its Data, Bin and Temp folders
    /// in a temp folder. Data holds the plain data folder "data" and the zipped one "data.zip", with other content.
    /// </summary>
    public class FilesManagerTests : IDisposable
    {
        /// <summary>
        /// The trailing backslash lets the application id be appended directly, giving the key
        /// vendor\appId.
        /// </summary>
        const string _VENDOR_KEY = "SOFTWARE\\Zallanex Electric\\";
        /// <summary>
        /// The schema allows one element, item, whose value attribute must be an int, so a.xml
        /// (value 1) validates and bad.xml (value x) does not.
        /// </summary>
        const string _SCHEMA = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='item'><xs:complexType>"
            + "<xs:attribute name='value' type='xs:int'/></xs:complexType></xs:element></xs:schema>";
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own application id
        /// and registry key and cannot see another test's values.
        /// </summary>
        readonly string _appId = "Test" + Guid.NewGuid().ToString("N");
        /// <summary>
        /// The 32-hex-digit GUID keeps each test's folder separate, so Dispose can delete the whole
        /// tree.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "ctio-" + Guid.NewGuid().ToString("N"));
        readonly string _dataFolder;
        readonly string _binFolder;
        readonly string _tempFolder;
        readonly string _schemaPath;

        public FilesManagerTests()
        {
            _dataFolder = Path.Combine(_root, "Data");
            _binFolder = Path.Combine(_root, "Bin");
            _tempFolder = Path.Combine(_root, "Temp");
            _schemaPath = Path.Combine(_binFolder, "item.xsd");
            // CreateDirectory also creates Data and Data\data, so this call builds the whole path
            // to bricks.
            Directory.CreateDirectory(Path.Combine(_dataFolder, "data", "bricks"));
            Directory.CreateDirectory(_binFolder);
            Directory.CreateDirectory(_tempFolder);
            // The disk copy holds value 1, and the zipped copy written by WriteZip holds 2.
            File.WriteAllText(DataFile("a.xml"), "<item value='1'/>");
            // On disk this file reads "disk", and in the zip it reads "zip".
            File.WriteAllText(DataFile("b.txt"), "disk");
            File.WriteAllText(DataFile("bad.xml"), "<item value='x'/>");
            File.WriteAllText(_schemaPath, _SCHEMA);
            // The zip goes into the Data folder, next to the plain data folder, as data.zip.
            WriteZip("zip");
            // Writing under HKEY_LOCAL_MACHINE means the tests must run with rights to create keys
            // there.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(_VENDOR_KEY + _appId))
            {
                key.SetValue("Data", _dataFolder);
                key.SetValue("Bin", _binFolder);
                key.SetValue("Temp", _tempFolder);
            }
        }

        public void Dispose()
        {
            // DeleteSubKeyTree removes the application key together with its Data, Bin and Temp
            // values.
            Registry.LocalMachine.DeleteSubKeyTree(_VENDOR_KEY + _appId);
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// The text parameter sets the contents of bricks/b.txt, so a test can rebuild the zip with
        /// different contents under the same name.
        /// </summary>
        void WriteZip(string text)
        {
            using (ZipFile zip = new ZipFile())
            {
                // bricks gets an explicit directory entry, but model exists only as the prefix of
                // model/c.xml, so IsDirectory is tested on both kinds.
                zip.AddDirectoryByName("bricks");
                zip.AddEntry("bricks/a.xml", "<item value='2'/>");
                zip.AddEntry("bricks/b.txt", Encoding.ASCII.GetBytes(text));
                zip.AddEntry("model/c.xml", "<item/>");
                // bricks2 begins with the same letters as bricks, so the listing test shows that
                // only the bricks folder itself is matched.
                zip.AddEntry("bricks2/d.xml", "<item/>");
                zip.Save(Path.Combine(_dataFolder, "data.zip"));
            }
        }

        string DataFile(string name)
        {
            return Path.Combine(_dataFolder, "data", "bricks", name);
        }

        /// <summary>
        /// A manager built with these arguments is expected to report DataFolderZipped and read
        /// data paths from data.zip.
        /// </summary>
        FilesManager Zipped()
        {
            return new FilesManager(_appId, new object[] { true, "data.zip" });
        }

        /// <summary>
        /// The reader is drained after the attribute is taken, so a validation error anywhere in
        /// the document surfaces before the value is returned. Closing it then releases the file.
        /// </summary>
        static string ValueOf(XmlReader reader)
        {
            reader.MoveToContent();
            string value = reader.GetAttribute("value");
            while (reader.Read()) { }
            reader.Close();
            return value;
        }

        [Fact]
        public void FindsTheRegisteredFolders()
        {
            FilesManager filesManager = new FilesManager(_appId);
            Assert.Equal(_dataFolder, filesManager.DataFolderAbsolutePath);
            Assert.Equal(_binFolder, filesManager.BinFolderAbsolutePath);
            // The Bitmaps folder is expected under Bin, even though the registry gives only Data,
            // Bin and Temp.
            Assert.Equal(Path.Combine(_binFolder, "Bitmaps"), filesManager.BitmapsFolderAbsolutePath);
            Assert.False(filesManager.DataFolderZipped);
        }

        [Fact]
        public void ZippedDataFolderIsReadFromTheZip()
        {
            FilesManager filesManager = Zipped();
            Assert.True(filesManager.DataFolderZipped);
            // The path names the disk file that holds "disk", so getting "zip" proves the read
            // went to the archive.
            Assert.Equal("zip", filesManager.BuildStringReader(DataFile("b.txt")));
        }

        [Fact]
        public void TempFilesAreDeletedPerBrickThenAll()
        {
            FilesManager filesManager = new FilesManager(_appId);
            // Each call is expected to create an empty file in Temp, tagged with the brick name
            // passed second.
            string first = filesManager.CreateTempFile("x", "brick1");
            filesManager.CreateTempFile("y", "brick1");
            string other = filesManager.CreateTempFile("z", "brick2");
            Assert.Equal(_tempFolder, Path.GetDirectoryName(first));
            Assert.Equal(0, new FileInfo(first).Length);
            Assert.Equal(3, Directory.GetFiles(_tempFolder).Length);

            // Deleting by brick returns how many files it removed: 2 for brick1, leaving brick2's
            // file.
            Assert.Equal(2, filesManager.DeleteTempFiles("brick1"));
            Assert.False(File.Exists(first));
            Assert.True(File.Exists(other));
            // An empty brick name is expected to delete every remaining temp file, here the one
            // left from brick2.
            Assert.Equal(1, filesManager.DeleteTempFiles(""));
            Assert.Empty(Directory.GetFiles(_tempFolder));
        }

        [Fact]
        public void XmlDocumentIsLoadedFromTheFolderOrTheZip()
        {
            Assert.Equal("1", new FilesManager(_appId).BuildXmlDocument(DataFile("a.xml"), new XmlDocument()).DocumentElement.GetAttribute("value"));
            Assert.Equal("2", Zipped().BuildXmlDocument(DataFile("a.xml"), new XmlDocument()).DocumentElement.GetAttribute("value"));
        }

        [Fact]
        public void ReaderSettingsOfBothOverloadsValidateAgainstTheSchema()
        {
            FilesManager filesManager = new FilesManager(_appId);
            // Both overloads are given the schema and a null handler, so an invalid document must
            // throw rather than report.
            XmlReaderSettings[] settingsList = { filesManager.BuildXmlReaderSettings(_schemaPath, null),
                filesManager.BuildXmlReaderSettings(new XmlReaderSettings(), null, _schemaPath) };
            foreach (XmlReaderSettings settings in settingsList)
            {
                Assert.Equal("1", ValueOf(filesManager.BuildXmlReader(DataFile("a.xml"), settings)));
                Assert.Throws<XmlSchemaValidationException>(() => ValueOf(filesManager.BuildXmlReader(DataFile("bad.xml"), settings)));
            }
        }

        [Fact]
        public void ReaderSettingsHandOnErrorsToTheHandlerAndAddNoSchemaForAZip()
        {
            List<string> errors = new List<string>();
            FilesManager filesManager = new FilesManager(_appId);
            // With a handler, the type error on value='x' is reported once, and reading still
            // returns the raw attribute.
            XmlReaderSettings settings = filesManager.BuildXmlReaderSettings(_schemaPath, (sender, e) => errors.Add(e.Message));
            Assert.Equal("x", ValueOf(filesManager.BuildXmlReader(DataFile("bad.xml"), settings)));
            Assert.Single(errors);

            // For a zipped manager, neither overload is expected to load the schema, so the
            // settings hold 0 schemas.
            Assert.Equal(0, Zipped().BuildXmlReaderSettings(_schemaPath, null).Schemas.Count);
            Assert.Equal(0, Zipped().BuildXmlReaderSettings(new XmlReaderSettings(), null, _schemaPath).Schemas.Count);
        }

        [Fact]
        public void XmlReaderReadsFromTheFolderOrTheZip()
        {
            Assert.Equal("1", ValueOf(new FilesManager(_appId).BuildXmlReader(DataFile("a.xml"), new XmlReaderSettings())));
            Assert.Equal("2", ValueOf(Zipped().BuildXmlReader(DataFile("a.xml"), new XmlReaderSettings())));
        }

        [Fact]
        public void DataFileIsReadAsTextStreamAndBytesFromTheFolderOrTheZip()
        {
            FilesManager plain = new FilesManager(_appId);
            FilesManager zipped = Zipped();
            Assert.Equal("disk", plain.BuildStringReader(DataFile("b.txt")));
            Assert.Equal("disk", plain.BuildStreamReader(DataFile("b.txt")).ReadToEnd());
            Assert.Equal(Encoding.ASCII.GetBytes("disk"), plain.BuildMemoryReader(DataFile("b.txt")).ToArray());
            Assert.Equal("zip", zipped.BuildStreamReader(DataFile("b.txt")).ReadToEnd());
            Assert.Equal(Encoding.ASCII.GetBytes("zip"), zipped.BuildMemoryReader(DataFile("b.txt")).ToArray());
        }

        [Fact]
        public void ZipPathRuleFindsTheEntryOfEveryFormOfAPath()
        {
            FilesManager filesManager = Zipped();
            // The paths mix separators and go through a ParameterModel or ExtraDataParameterModel
            // folder and back out with "..", and each form must still find bricks/a.xml in the
            // zip.
            string windowsPath = _dataFolder + "\\data\\bricks\\a.xml";
            Assert.Equal("2", filesManager.BuildXmlDocument(windowsPath, new XmlDocument()).DocumentElement.GetAttribute("value"));
            Assert.Equal("2", ValueOf(filesManager.BuildXmlReader(_dataFolder + "\\data\\bricks\\ParameterModel\\..\\a.xml", new XmlReaderSettings())));
            Assert.Equal("2", ValueOf(filesManager.BuildXmlReader(_dataFolder + "\\data\\bricks\\ExtraDataParameterModel\\..\\a.xml", new XmlReaderSettings())));
            Assert.True(filesManager.IsFileExist(_dataFolder + "\\data\\bricks\\ParameterModel\\..\\a.xml"));
        }

        [Fact]
        public void MissingZipEntryThrowsArgumentNullException()
        {
            FilesManager filesManager = Zipped();
            string missing = DataFile("none.xml");
            // Every reader method is expected to throw ArgumentNullException, not
            // FileNotFoundException, when the zip has no entry for the path.
            Assert.Throws<ArgumentNullException>(() => filesManager.BuildXmlDocument(missing, new XmlDocument()));
            Assert.Throws<ArgumentNullException>(() => filesManager.BuildXmlReader(missing, new XmlReaderSettings()));
            Assert.Throws<ArgumentNullException>(() => filesManager.BuildStringReader(missing));
            Assert.Throws<ArgumentNullException>(() => filesManager.BuildStreamReader(missing));
            Assert.Throws<ArgumentNullException>(() => filesManager.BuildMemoryReader(missing));
            Assert.Throws<ArgumentNullException>(() => filesManager.UnzipFile(missing));
        }

        [Fact]
        public void ListsTheDataFilesUnderAZippedFolder()
        {
            string folder = Path.Combine(_dataFolder, "data", "bricks");
            // Only the direct files of bricks are expected, in entry order and with backslash
            // separators. The directory entry itself and bricks2/d.xml are left out.
            Assert.Equal(new[] { folder + "\\a.xml", folder + "\\b.txt" }, Zipped().GetAbsoulteDataPathFromZip(folder));
        }

        [Fact]
        public void ZipSaysWhatItHolds()
        {
            FilesManager filesManager = Zipped();
            Assert.True(filesManager.IsFileExist(DataFile("a.xml")));
            Assert.False(filesManager.IsFileExist(DataFile("none.xml")));
            // A folder path is matched with a trailing "/", the form of a zip directory entry,
            // while a file's path is not a directory.
            Assert.True(filesManager.IsDirectoryExist(Path.Combine(_dataFolder, "data", "bricks") + "/"));
            Assert.False(filesManager.IsDirectoryExist(DataFile("a.xml")));
            // model has no directory entry of its own, yet counts as a directory because an entry
            // lies under it.
            Assert.True(filesManager.IsDirectory(Path.Combine(_dataFolder, "data", "model")));
            Assert.False(filesManager.IsDirectory(DataFile("a.xml")));
            Assert.False(filesManager.IsDirectory(Path.Combine(_dataFolder, "data", "none")));
        }

        [Fact]
        public void UnzipFileWritesTheEntryIntoTheDataFolder()
        {
            // The disk copy of a.xml held value 1, so finding the zipped text afterwards shows the
            // entry overwrote it.
            Zipped().UnzipFile(DataFile("a.xml"));
            Assert.Equal("<item value='2'/>", File.ReadAllText(DataFile("a.xml")));
        }

        [Fact]
        public void ZippedFileIsCopiedToIsolatedStorageAndDeleted()
        {
            FilesManager filesManager = Zipped();
            // The store is opened with the user and assembly scope of FilesManager's own assembly,
            // where the extracted files are expected to land.
            IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly,
                null, new Url(typeof(FilesManager).Assembly.CodeBase));
            string name = "ctio-" + Guid.NewGuid().ToString("N");
            // Index 1 of the returned array is the name of the file written in the store.
            Assert.Equal(name, filesManager.ExtractFileToIsoLatedStorage(DataFile("b.txt"), name)[1]);
            // A name inside a folder that does not exist in the store is expected to throw rather
            // than create the folder.
            Assert.Throws<DirectoryNotFoundException>(() => filesManager.ExtractFileToIsoLatedStorage(DataFile("b.txt"), "none/" + name));
            // Without a name, a generated one is returned, and the loop below deletes both files.
            string randomName = filesManager.ExtractFileToIsoLatedStorage(DataFile("b.txt"))[1];
            foreach (string fileName in new[] { name, randomName })
            {
                Assert.True(store.FileExists(fileName));
                filesManager.DeleteIsolatedStorageFile(fileName);
                Assert.False(store.FileExists(fileName));
            }
        }

        [Fact]
        public void DisposeZipFileReleasesTheZip()
        {
            FilesManager filesManager = Zipped();
            Assert.Equal("zip", filesManager.BuildStringReader(DataFile("b.txt")));
            // After DisposeZipFile the archive can be deleted and rewritten, and the next read
            // must open the new file and return "new" instead of a held copy.
            filesManager.DisposeZipFile();
            File.Delete(Path.Combine(_dataFolder, "data.zip"));
            WriteZip("new");
            Assert.Equal("new", filesManager.BuildStringReader(DataFile("b.txt")));
        }

        [Fact]
        public void FolderPathOfAFileIsItsParent()
        {
            Assert.Equal(Path.Combine(_root, "x"), FilesManager.GetFolderPathOfFile(Path.Combine(_root, "x", "f.txt")));
        }

        [Fact]
        public void CompressedStringDecompressesToItself()
        {
            // The é checks that non-ASCII text survives the round trip, and 200 repeated letters
            // make sure the compressed form is shorter than the input.
            string text = "Zallanex \u00e9lectrique " + new string('a', 200);
            string compressed = FilesManager.Compress(text);
            Assert.True(compressed.Length < text.Length);
            Assert.Equal(text, FilesManager.Decompress(compressed));
        }
    }
}
