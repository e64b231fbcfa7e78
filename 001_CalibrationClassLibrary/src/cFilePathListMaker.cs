using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CalibrationClassLibrary
{
    class cFilePathListMaker
    {
        private const string PROCEDURE_FILE_NAME_EXTENSION = ".csv";
        private const string PROCEDURE_FILE_NAME = "*.csv";
        // take care of this path is including "..\first instrument directory" path
        private string directoryPath = string.Empty;
        // treat the first file as the root file in calibration procedure
        private string[] filePathList = new string [0];
        internal cFilePathListMaker()
        {
        }
        internal void setDirectoryPath(string path)
        {
            directoryPath = path;
        }
        internal void makeFilePathList()
        {
            if (!Directory.Exists(directoryPath))
            {
                // quetly return empty array
                filePathList = new string[0];
                return;
            }
            IEnumerable<string> allDirectory = Directory.EnumerateDirectories(directoryPath, "*");
            List<string> tempFilePath = new List<string>();
            foreach (string d in allDirectory)
            {
                // d includes path like a "...\2750A_HIGH_VOLTAGE" so we should only get the directory name
                string filename = System.IO.Path.GetFileName(d) + PROCEDURE_FILE_NAME_EXTENSION;
                string path = System.IO.Path.Combine(d, filename);

                if (System.IO.File.Exists(path))
                {
                    tempFilePath.Add(path);
                }
            }
            // convert temporary List<> to array
            filePathList = tempFilePath.ToArray();
            tempFilePath.Clear();
        }
        internal int getFilePathCount()
        {
            return(filePathList.Length);
        }
        internal string getFilePath(int index)
        {
            if ((index < 0) || (getFilePathCount() <= index))
            {
                return (string.Empty);
            }
            return (filePathList[index]);
        }
        internal void clearFilePathList()
        {
            filePathList = new string[0];
        }
    }
}
