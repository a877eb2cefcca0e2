// Stands in for the phone's System.IO.IsolatedStorage.IsolatedStorageSettings: the application's settings, kept by
// Save in a file of .NET's own isolated store (one line a value: key, type and value, escaped as in URIs) so that they last to the next start.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings";
        static readonly object gate = new object();
        static IsolatedStorageSettings settings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        IsolatedStorageSettings()
        {
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                lock (gate)
                {
                    return settings ?? (settings = Load());
                }
            }
        }

        public object this[string key]
        {
            get { lock (values) return values[key]; }
            set { lock (values) values[key] = value; }
        }

        public bool Contains(string key)
        {
            lock (values)
            {
                return values.ContainsKey(key);
            }
        }

        public bool Remove(string key)
        {
            lock (values)
            {
                return values.Remove(key);
            }
        }

        static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings loaded = new IsolatedStorageSettings();
            IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
            if (store.FileExists(FileName))
            {
                using (StreamReader reader = new StreamReader(store.OpenFile(FileName, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split('\t');
                        TypeCode type;
                        if (parts.Length == 3 && Enum.TryParse(parts[1], out type))
                        {
                            loaded.values[Uri.UnescapeDataString(parts[0])] = Convert.ChangeType(Uri.UnescapeDataString(parts[2]), type, CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            return loaded;
        }

        // Values of the simple types (numbers, bool, string...) are kept; others only until the app closes.
        public void Save()
        {
            StringBuilder text = new StringBuilder();
            lock (values)
            {
                foreach (KeyValuePair<string, object> pair in values)
                {
                    IConvertible value = pair.Value as IConvertible;
                    if (value != null)
                    {
                        string data = Uri.EscapeDataString(value.ToString(CultureInfo.InvariantCulture));
                        text.Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(value.GetTypeCode()).Append('\t').Append(data).Append('\n');
                    }
                }
            }
            using (StreamWriter writer = new StreamWriter(IsolatedStorageFile.GetUserStoreForApplication().CreateFile(FileName)))
            {
                writer.Write(text.ToString());
            }
        }
    }
}
