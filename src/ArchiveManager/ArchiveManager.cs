using Ionic.Zip;

///<summary>
/// Unarchives the zip archives of an application into its folders.
/// </summary>

namespace CommonTools.IO
{
    public static class ArchiveManager
    {
        /// <summary>
        /// Extracts every entry of the zip archive into the destination folder, overwriting what is there
        /// </summary>
        public static void Unarchive(string archiveFilePath, string destinationFolderPath)
        {
            using (ZipFile archive = ZipFile.Read(archiveFilePath))
            {
                // Files of the same name are replaced without prompting; other files in the
                // destination are left in place.
                archive.ExtractAll(destinationFolderPath, ExtractExistingFileAction.OverwriteSilently);
            }
        }
    }
}
