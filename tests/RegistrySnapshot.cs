using System.Collections.Generic;
using Microsoft.Win32;

namespace TorteZo.Tests
{
    // Every value under the Obrotro keys of both hives, as "hive\path\name=value" lines.
    internal static class RegistrySnapshot
    {
        public static List<string> Take()
        {
            var lines = new List<string>();
            foreach (var hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (var key = hive.OpenSubKey(@"SOFTWARE\Obrotro"))
                {
                    Add(lines, key);
                }
            }
            return lines;
        }

        private static void Add(List<string> lines, RegistryKey key)
        {
            if (key == null)
            {
                return;
            }
            foreach (var name in key.GetValueNames())
            {
                lines.Add($@"{key.Name}\{name}={key.GetValue(name)}");
            }
            foreach (var subkeyName in key.GetSubKeyNames())
            {
                using (var subkey = key.OpenSubKey(subkeyName))
                {
                    Add(lines, subkey);
                }
            }
        }
    }
}
