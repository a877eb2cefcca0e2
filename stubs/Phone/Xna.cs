// Stands in for XNA on the phone (Microsoft.Xna.Framework, .Audio, .Media): sound effects and songs are read from the
// app's content, a missing file fails as on the phone, and nothing is heard: each sound or song played is reported.
using System;
using System.IO;
using PhoneStub;

namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        /// <summary>
        /// Does nothing here, unlike XNA, where this call pumps the framework's event queue that
        /// sound and media playback rely on.
        /// </summary>
        public static void Update()
        {
        }
    }

    public static class TitleContainer
    {
        sealed class ContentStream : MemoryStream
        {
            internal readonly string Name;

            internal ContentStream(byte[] data, string name) : base(data)
            {
                Name = name;
            }
        }

        internal static string FileOf(string name)
        {
            string file = Path.Combine(AppContext.BaseDirectory, name.TrimStart('/'));
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("content file not found: " + name, name);
            }
            return file;
        }

        public static Stream OpenStream(string name)
        {
            return new ContentStream(File.ReadAllBytes(FileOf(name)), name);
        }

        internal static string NameOf(Stream stream)
        {
            ContentStream content = stream as ContentStream;
            return content != null ? content.Name : "a stream";
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect
    {
        readonly string name;

        SoundEffect(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Ignores the stream's bytes and keeps only its content name, so any data is accepted,
        /// unlike XNA, which reads the stream as PCM wave data and throws on other formats.
        /// </summary>
        public static SoundEffect FromStream(Stream stream)
        {
            return new SoundEffect(TitleContainer.NameOf(stream));
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance(name);
        }
    }

    public sealed class SoundEffectInstance
    {
        readonly string name;

        internal SoundEffectInstance(string name)
        {
            this.name = name;
            Volume = 1;
        }

        public float Volume { get; set; }
        public bool IsLooped { get; set; }

        public void Play()
        {
            Emulator.Report("sound: " + name + (Volume < 1 ? " volume=" + Emulator.Number(Volume) : "") + (IsLooped ? " looped" : ""));
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Song
    {
        internal Uri Uri;

        public string Name { get; private set; }

        public static Song FromUri(string name, Uri uri)
        {
            return new Song { Name = name, Uri = uri };
        }
    }

    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    public static class MediaPlayer
    {
        static MediaPlayer()
        {
            Volume = 1;
        }

        public static MediaState State { get; private set; }
        public static float Volume { get; set; }
        public static bool IsRepeating { get; set; }
        public static bool IsShuffled { get; set; }

        public static void Play(Song song)
        {
            TitleContainer.FileOf(song.Uri.OriginalString);
            State = MediaState.Playing;
            Emulator.Report("music: " + song.Uri.OriginalString + (Volume < 1 ? " volume=" + Emulator.Number(Volume) : "") + (IsRepeating ? " repeating" : ""));
        }

        public static void Stop()
        {
            if (State != MediaState.Stopped)
            {
                Emulator.Report("music stopped");
            }
            State = MediaState.Stopped;
        }
    }
}
