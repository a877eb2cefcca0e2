/*
 * Holds the game's user settings as static fields and copies them to and from the application's
 * isolated-storage settings dictionary. SaveSettings writes each field under a key read from
 * StringPool and then commits the dictionary. LoadSettings reads the same keys back into the
 * fields, and ResetSettings restores the starting values in memory only. Save and Load must use
 * the same key index for a given field, so a new setting needs a field initializer plus an entry
 * in all three methods.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace App
{
	public static class AppSettings2
	{
		/// <summary>
		/// The starting texts come from StringPool entries 3504 and 3535, and ResetSettings reads
		/// the same entries, so the two stay identical only while both use these indexes.
		/// </summary>
		public static string primaryText = StringPool.ReadPackedString(3504);
		public static string secondaryText = StringPool.ReadPackedString(3535);
		public static uint revision = 0u;
		/// <summary>
		/// This is captured once, when the class is first used, so it holds the thread culture of
		/// that moment rather than any later change.
		/// </summary>
		public static string CultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
		/// <summary>
		/// These integer options start with the same values that ResetSettings assigns, so a
		/// changed default must be edited in both places.
		/// </summary>
		public static int sound = 1;
		public static int music = 0;
		public static int particles = 1;
		public static int secondFlag = 0;
		public static int thirdLevel = 1;
		public static int orientation = 0;
		public static int fourthLevel = 2;
		public static int fifthLevel = 1;

		/// <summary>
		/// Writes twelve entries, one per field, and each key index pairs with LoadSettings; for
		/// example, 544 carries thirdLevel and 3382 carries revision. The write order differs from
		/// the read order, which does not matter because every entry is found by its key.
		/// </summary>
		public static void SaveSettings()
		{
			IsolatedStorageExtensions.SetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3323), primaryText);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3346), secondFlag);
			IsolatedStorageExtensions.SetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3359), secondaryText);
			IsolatedStorageExtensions.SetValue<uint>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3382), revision);
			IsolatedStorageExtensions.SetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3407), CultureName);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3420), sound);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3439), music);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3458), particles);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3477), orientation);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3490), fourthLevel);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3497), fifthLevel);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(544), thirdLevel);
			// Save writes the dictionary to isolated storage at this point, rather than leaving
			// the new values only in memory.
			System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Save();
		}

		/// <summary>
		/// Restores the same values as the field initializers without touching storage, so
		/// SaveSettings must follow if the defaults are to persist.
		/// </summary>
		public static void ResetSettings()
		{
			primaryText = StringPool.ReadPackedString(3504);
			secondaryText = StringPool.ReadPackedString(3535);
			revision = 0u;
			CultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
			sound = 1;
			music = 0;
			particles = 1;
			orientation = 0;
			thirdLevel = 1;
			secondFlag = 0;
			fourthLevel = 2;
			fifthLevel = 1;
		}

		/// <summary>
		/// Each field is replaced by the stored entry for its key, and the field's own current
		/// value is passed as the third argument. That means the initializers or an earlier
		/// ResetSettings decide what that argument holds.
		/// </summary>
		public static bool LoadSettings()
		{
			primaryText = IsolatedStorageExtensions.GetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3323), primaryText);
			secondaryText = IsolatedStorageExtensions.GetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3359), secondaryText);
			revision = IsolatedStorageExtensions.GetValue<uint>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3382), revision);
			// Unlike the other reads, the third argument here is the current culture name rather
			// than the field, so the culture at load time is used instead of the one captured at
			// startup.
			CultureName = IsolatedStorageExtensions.GetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3407), System.Globalization.CultureInfo.CurrentCulture.Name);
			sound = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3420), sound);
			music = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3439), music);
			particles = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3458), particles);
			orientation = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3477), orientation);
			thirdLevel = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(544), thirdLevel);
			secondFlag = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3346), secondFlag);
			fourthLevel = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3490), fourthLevel);
			fifthLevel = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3497), fifthLevel);
			// The result is false whatever was read, so it cannot tell callers whether any stored
			// entries were found.
			return false;
		}
	}
}
