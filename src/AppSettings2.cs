using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace App
{
	public static class AppSettings2
	{
		public static string primaryText = StringPool.ReadPackedString(3504);
		public static string secondaryText = StringPool.ReadPackedString(3535);
		public static uint revision = 0u;
		public static string CultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
		public static int firstLevel = 1;
		public static int firstOffset = 0;
		public static int secondLevel = 1;
		public static int secondFlag = 0;
		public static int thirdLevel = 1;
		public static int thirdOffset = 0;
		public static int fourthLevel = 2;
		public static int fifthLevel = 1;

		public static void SaveSettings()
		{
			IsolatedStorageExtensions.SetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3323), primaryText);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3346), secondFlag);
			IsolatedStorageExtensions.SetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3359), secondaryText);
			IsolatedStorageExtensions.SetValue<uint>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3382), revision);
			IsolatedStorageExtensions.SetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3407), CultureName);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3420), firstLevel);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3439), firstOffset);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3458), secondLevel);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3477), thirdOffset);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3490), fourthLevel);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3497), fifthLevel);
			IsolatedStorageExtensions.SetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(544), thirdLevel);
			System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings.Save();
		}

		public static void ResetSettings()
		{
			primaryText = StringPool.ReadPackedString(3504);
			secondaryText = StringPool.ReadPackedString(3535);
			revision = 0u;
			CultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
			firstLevel = 1;
			firstOffset = 0;
			secondLevel = 1;
			thirdOffset = 0;
			thirdLevel = 1;
			secondFlag = 0;
			fourthLevel = 2;
			fifthLevel = 1;
		}

		public static bool LoadSettings()
		{
			bool result = false;
			string num = IsolatedStorageExtensions.GetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3323), primaryText);
			primaryText = num;
			string num2 = IsolatedStorageExtensions.GetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3359), secondaryText);
			secondaryText = num2;
			uint num3 = IsolatedStorageExtensions.GetValue<uint>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3382), revision);
			revision = num3;
			string text = IsolatedStorageExtensions.GetValue<string>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3407), System.Globalization.CultureInfo.CurrentCulture.Name);
			CultureName = text;
			int num4 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3420), firstLevel);
			firstLevel = num4;
			int num5 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3439), firstOffset);
			firstOffset = num5;
			int num6 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3458), secondLevel);
			secondLevel = num6;
			int num7 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3477), thirdOffset);
			thirdOffset = num7;
			int num8 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(544), thirdLevel);
			thirdLevel = num8;
			int num9 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3346), secondFlag);
			secondFlag = num9;
			int num10 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3490), fourthLevel);
			fourthLevel = num10;
			int num11 = IsolatedStorageExtensions.GetValue<int>(System.IO.IsolatedStorage.IsolatedStorageSettings.ApplicationSettings, StringPool.ReadPackedString(3497), fifthLevel);
			fifthLevel = num11;
			return result;
		}
	}
}
