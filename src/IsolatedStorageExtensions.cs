/*
 * Reads and writes single typed values in isolated-storage settings, falling back to a default
 * instead of throwing. AppSettings applies these helpers to the application-wide settings object.
 * A value written with SetValue is only persisted once SaveSettings is called.
 */
using System.IO.IsolatedStorage;

namespace App
{
    /// <summary>
    /// A static extension class for a single value in application settings.
    /// </summary>
    public static class IsolatedStorageExtensions
    {
        public static T GetValue<T>(this IsolatedStorageSettings settings, string key)
        {
            return GetValue<T>(settings, key, default(T));
        }
        
        /// <summary>
        /// Returns defaultValue when settings is null, the key is absent, or the stored object
        /// cannot be cast to T.
        /// </summary>
        public static T GetValue<T>(this IsolatedStorageSettings settings, string key, T defaultValue)
        {
            if (settings != null && settings.Contains(key))
            {
                try
                {
                    return (T)settings[key];
                }
                catch(System.InvalidCastException) { }
            }
            return defaultValue;
        }
        
        public static void SetValue<T>(this IsolatedStorageSettings settings, string key, T value)
        {
            if (settings != null)
            {
                // A null settings object makes this a silent no-op.
                settings[key] = value;
            }
        }
        
        public static void SaveSettings(this IsolatedStorageSettings settings)
        {
            if (settings != null)
            {
                settings.Save();
            }
        }
    }

    public static class AppSettings
    {
        public static T GetValue<T>(string key, T value)
        {
            return IsolatedStorageExtensions.GetValue<T>(IsolatedStorageSettings.ApplicationSettings, key, value);
        }
        
        public static void SetValue<T>(string key, T value)
        {
            IsolatedStorageExtensions.SetValue<T>(IsolatedStorageSettings.ApplicationSettings, key, value);
        }
        
        public static void SaveSettings()
        {
            // Unlike the extension, this calls Save directly without a null check.
            IsolatedStorageSettings.ApplicationSettings.Save();
        }
    }
}
