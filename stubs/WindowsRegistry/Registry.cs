// Stand-in for Microsoft.Win32.Registry, used by non-Windows builds only (see Directory.Build.targets):
// a small file-backed registry holding the members this project calls. Keys and values live in one
// JSON file, at the path in the environment variable WINDOWS_REGISTRY_FILE, by default
// "WindowsRegistry.json" in the user's local application data. Views are not told apart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Microsoft.Win32
{
    public enum RegistryHive
    {
        ClassesRoot = unchecked((int)0x80000000),
        CurrentUser = unchecked((int)0x80000001),
        LocalMachine = unchecked((int)0x80000002),
        Users = unchecked((int)0x80000003),
        CurrentConfig = unchecked((int)0x80000005)
    }

    public enum RegistryView
    {
        Default = 0,
        Registry64 = 0x0100,
        Registry32 = 0x0200
    }

    public enum RegistryValueKind
    {
        Unknown = 0,
        String = 1,
        ExpandString = 2,
        Binary = 3,
        DWord = 4,
        MultiString = 7,
        QWord = 11
    }

    public static class Registry
    {
        public static readonly RegistryKey CurrentUser = new RegistryKey("HKEY_CURRENT_USER", true);
        public static readonly RegistryKey LocalMachine = new RegistryKey("HKEY_LOCAL_MACHINE", true);
    }

    public sealed class RegistryKey : IDisposable
    {
        private static readonly object _fileLock = new object();
        private readonly bool _writable;

        internal RegistryKey(string name, bool writable)
        {
            Name = name;
            _writable = writable;
        }

        public string Name { get; }

        /// <summary>
        /// Any hive other than CurrentUser yields the LocalMachine key in this stub, while the real
        /// method opens the requested hive.
        /// </summary>
        public static RegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view)
        {
            return hKey == RegistryHive.CurrentUser ? Registry.CurrentUser : Registry.LocalMachine;
        }

        public RegistryKey OpenSubKey(string name) => OpenSubKey(name, false);

        /// <summary>
        /// Null when the key does not exist, as on Windows.
        /// </summary>
        public RegistryKey OpenSubKey(string name, bool writable)
        {
            var path = Combine(name);
            lock (_fileLock)
            {
                var keys = Load();
                return keys.Keys.Any(k => k.Equals(path, StringComparison.OrdinalIgnoreCase) ||
                                          k.StartsWith(path + "\\", StringComparison.OrdinalIgnoreCase))
                    ? new RegistryKey(path, writable)
                    : null;
            }
        }

        public RegistryKey CreateSubKey(string subkey)
        {
            var path = Combine(subkey);
            Change(keys => keys.TryAdd(path, new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase)));
            return new RegistryKey(path, true);
        }

        public object GetValue(string name) => GetValue(name, null);

        public object GetValue(string name, object defaultValue)
        {
            lock (_fileLock)
            {
                if (!Load().TryGetValue(Name, out var values) || !values.TryGetValue(name ?? "", out var value))
                    return defaultValue;

                // Numbers come back as int or long whatever kind was written, and a byte array
                // comes back as its base64 string. The real registry returns the type of the
                // stored value kind.
                return value.ValueKind switch
                {
                    JsonValueKind.Number => value.TryGetInt32(out var i) ? (object)i : value.GetInt64(),
                    JsonValueKind.Array => value.EnumerateArray().Select(e => e.GetString()).ToArray(),
                    _ => value.GetString()
                };
            }
        }

        public void SetValue(string name, object value) => SetValue(name, value, RegistryValueKind.Unknown);

        /// <summary>
        /// The value kind is ignored in this stub, while the real method stores the value with the
        /// given kind.
        /// </summary>
        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            Change(keys =>
            {
                if (!keys.TryGetValue(Name, out var values))
                    keys[Name] = values = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
                values[name ?? ""] = JsonSerializer.SerializeToElement(value);
            });
        }

        public void DeleteValue(string name, bool throwOnMissingValue = true)
        {
            Change(keys =>
            {
                if (!(keys.TryGetValue(Name, out var values) && values.Remove(name ?? "")) && throwOnMissingValue)
                    throw new ArgumentException("No value exists with that name.", nameof(name));
            });
        }

        /// <summary>
        /// Does nothing in this stub, unlike the real key, which closes its handle.
        /// </summary>
        public void Dispose()
        {
        }

        private string Combine(string name) => Name + "\\" + name.Trim('\\');

        private void Change(Action<Dictionary<string, Dictionary<string, JsonElement>>> change)
        {
            if (!_writable)
                throw new UnauthorizedAccessException($"Cannot write to the registry key {Name}.");

            lock (_fileLock)
            {
                var keys = Load();
                change(keys);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(keys));
            }
        }

        private static Dictionary<string, Dictionary<string, JsonElement>> Load()
        {
            var keys = new Dictionary<string, Dictionary<string, JsonElement>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(FilePath))
                return keys;

            foreach (var (key, values) in JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, JsonElement>>>(File.ReadAllText(FilePath)))
                keys[key] = new Dictionary<string, JsonElement>(values, StringComparer.OrdinalIgnoreCase);
            return keys;
        }

        private static string FilePath =>
            Environment.GetEnvironmentVariable("WINDOWS_REGISTRY_FILE") is { Length: > 0 } path
                ? path
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WindowsRegistry.json");
    }
}
