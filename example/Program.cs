using System;
using System.IO;
using System.Xml;
using CommonTools.IO;
using Microsoft.Win32;

///<summary>
/// Example: registers the application "Example" with its Data, Bin and Temp folders under the given root,
/// as its installer would, then prints each data file of the folder bricks in Data\data.zip, and the XML of each .xml one.
/// </summary>

namespace CommonTools.IO.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            string root = Path.GetFullPath(args[0]);
            // FilesManager reads Data, Bin and Temp from this key, so the key must be written
            // first. Writing under HKEY_LOCAL_MACHINE needs administrative rights.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Zallanex Electric\\Example"))
            {
                key.SetValue("Data", Path.Combine(root, "Data"));
                key.SetValue("Bin", Path.Combine(root, "Bin"));
                key.SetValue("Temp", Path.Combine(root, "Temp"));
            }

            // The pair (true, "data.zip") marks the data as zipped and opens Data\data.zip.
            FilesManager filesManager = new FilesManager("Example", new object[] { true, "data.zip" });
            string bricksFolder = Path.Combine(filesManager.DataFolderAbsolutePath, "data", "bricks");
            foreach (string dataPath in filesManager.GetAbsoulteDataPathFromZip(bricksFolder))
            {
                Console.WriteLine(dataPath);
                if (dataPath.EndsWith(".xml"))
                {
                    Console.WriteLine(filesManager.BuildXmlDocument(dataPath, new XmlDocument()).OuterXml);
                }
            }
        }
    }
}
