/*
 * Saves each requested registry key tree in memory, then deletes it so the test starts with
 * nothing there. For a key that did not exist, it records the highest missing ancestor instead, so
 * disposal removes whatever the test created under it. Dispose deletes each recorded tree and,
 * where a snapshot exists, recreates the key and writes the saved values and subkeys back
 * recursively.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace TorteZo.Tests
{
    // Empties the keys a test works under and, when disposed, puts back what the machine held there
    // and deletes the keys above them that the machine did not have.
    internal sealed class RegistrySandbox : IDisposable
    {
        /// <summary>
        /// Path is the requested key when it existed, otherwise its topmost missing ancestor, and
        /// Saved is then null.
        /// </summary>
        private readonly List<(RegistryKey Hive, string Path, SavedKey Saved)> _roots = new List<(RegistryKey, string, SavedKey)>();

        public RegistrySandbox(params (RegistryKey Hive, string Path)[] roots)
        {
            foreach (var (hive, path) in roots)
            {
                using (var key = hive.OpenSubKey(path))
                {
                    // The snapshot is taken before the delete below, so the machine's data is held
                    // in memory first.
                    _roots.Add((hive, key == null ? TopMissingKey(hive, path) : path, key == null ? null : new SavedKey(key)));
                }
                hive.DeleteSubKeyTree(path, throwOnMissingSubKey: false);
            }
        }

        public void Dispose()
        {
            foreach (var (hive, path, saved) in _roots)
            {
                // Deleting first removes anything the test wrote, so the restore does not mix with
                // test data.
                hive.DeleteSubKeyTree(path, throwOnMissingSubKey: false);
                if (saved != null)
                {
                    using (var key = hive.CreateSubKey(path))
                    {
                        saved.Restore(key);
                    }
                }
            }
        }

        private static string TopMissingKey(RegistryKey hive, string path)
        {
            var parts = path.Split('\\');
            // The loop has no bound because it is only called when the full path is missing. For
            // "A\B\C" with only "A" present, count 1 finds "A" and count 2 returns "A\B".
            for (int count = 1; ; count++)
            {
                var prefix = string.Join("\\", parts, 0, count);
                using (var key = hive.OpenSubKey(prefix))
                {
                    if (key == null)
                    {
                        return prefix;
                    }
                }
            }
        }

        private sealed class SavedKey
        {
            private readonly List<(string Name, object Value, RegistryValueKind Kind)> _values = new List<(string, object, RegistryValueKind)>();
            private readonly Dictionary<string, SavedKey> _subkeys = new Dictionary<string, SavedKey>();

            public SavedKey(RegistryKey key)
            {
                foreach (var name in key.GetValueNames())
                {
                    // The kind is kept so SetValue writes back the same value type.
                    _values.Add((name, key.GetValue(name), key.GetValueKind(name)));
                }
                foreach (var name in key.GetSubKeyNames())
                {
                    using (var subkey = key.OpenSubKey(name))
                    {
                        // Recursion saves the whole subtree.
                        _subkeys[name] = new SavedKey(subkey);
                    }
                }
            }

            public void Restore(RegistryKey key)
            {
                foreach (var (name, value, kind) in _values)
                {
                    key.SetValue(name, value, kind);
                }
                foreach (var subkey in _subkeys)
                {
                    using (var created = key.CreateSubKey(subkey.Key))
                    {
                        subkey.Value.Restore(created);
                    }
                }
            }
        }
    }
}
