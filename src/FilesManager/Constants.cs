//Gets the constants values(Paths)
namespace CommonTools.IO
{
    /// <summary>
    /// Path fragments that FilesManager removes or matches when mapping a file-system data path to
    /// an entry name inside the zipped data folder.
    /// </summary>
    public class Constants
    {
        public const string ExtraDataParameterModel = "\\ExtraDataParameterModel\\..";
        public const string ParameterModel = "\\ParameterModel\\..";
        public const string Data = "data";
        public const string DatawithEscChar = "data/";  
        public const string CharFrontSlash = "/."; 
        public const string CharBackSlash = "\\";
    }
}
