/*
 * Holds counters and a feedback subject as static fields and writes them to isolated storage on
 * request.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace App
{
    public static class AppState
    {
        public const int BufferSize = 16;
        public static string FeedbackSubject = StringPool.ReadPackedString(776);
        public static int LaunchCount = 1;
        public static int ErrorCount = 0;
        public static int RetryCount = 0;
        public static int PendingCount = 0;
        private static bool isSaved = false;

        public static void SaveState()
        {
            // CreateFile replaces any existing file, so each save overwrites the last one; the
            // five values fill the format string's placeholders in the order listed.
            using (var file = IsolatedStorageFile.GetUserStoreForApplication().CreateFile(StringPool.ReadPackedString(615)))
            using (var writer = new StreamWriter(file)) writer.Write(StringPool.ReadPackedString(638), FeedbackSubject, LaunchCount, ErrorCount, RetryCount, PendingCount);
        }
        public static bool IsSaved
        {
            get { return isSaved; }
        }
    }
}
