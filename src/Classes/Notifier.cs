/*
 * Plays sound effects from content files and music from a relative path through XNA audio. Notify
 * only forwards to PlaySound, which builds a fresh effect on each call. PlayMusic reads
 * AppSettings2.music before anything else.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace App
{
    /// <summary>
    /// Plays the game's sounds and its background music from the app's content through XNA audio.
    /// Nothing plays at volume 0 or while the music setting is off.
    /// </summary>
    public static class Notifier
    {
        public static void Notify(string name, float volume, bool loop)
        {
            PlaySound(name, volume, loop);
        }

        public static void PlaySound(string name, float volume, bool loop)
        {
            if (volume == 0)
            {
                return;
            }
            SoundEffectInstance sound;
            using (Stream stream = TitleContainer.OpenStream(name))
            {
                sound = SoundEffect.FromStream(stream).CreateInstance();
            }
            // A negative volume plays at full volume and anything above 1 is capped, so -0.5 gives
            // 1, 1.7 gives 1 and 0.4 stays 0.4.
            sound.Volume = volume < 0 ? 1f : Math.Min(volume, 1f);
            sound.IsLooped = loop;
            sound.Play();
        }

        public static void PlayMusic(string path, int volume, bool shuffle, bool repeat)
        {
            // With music off, any music still playing is stopped whatever volume is passed. With
            // music on and a volume of 0, the method returns and leaves the current music playing.
            if (AppSettings2.music == 0)
            {
                MediaPlayer.Stop();
                return;
            }
            if (volume == 0)
            {
                return;
            }
            MediaPlayer.IsShuffled = shuffle;
            MediaPlayer.IsRepeating = repeat;
            // volume is an int, so every value of 1 or more gives full volume; 50, for example,
            // gives 1.
            MediaPlayer.Volume = Math.Min(volume, 1);
            MediaPlayer.Play(Song.FromUri(path, new Uri(path, UriKind.Relative)));
        }
    }
}
