using System;
using System.IO;

namespace UtilityDotNet
{
    public class CWAUtility
    {
        // The Obrotro folder under Program Files; empty where the machine has no Program Files folder.
        public string GetProgramFilesObrotroLocation()
        {
            var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            return string.IsNullOrEmpty(programFiles) ? string.Empty : Path.Combine(programFiles, "Obrotro");
        }
    }
}
