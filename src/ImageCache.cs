/*
 * Keeps loaded images in memory keyed by path string, in a list kept sorted by key so lookups can
 * use binary search. A search probe is built as an entry with no image, so that probing never
 * loads a bitmap. On a miss, GetImage loads a BitmapImage from the relative path, while SetImage
 * stores the caller's bitmap. Both then append the entry and re-sort the list. Because the list is
 * always searched before anything is added, each key appears at most once.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System;
using System.Windows.Media.Imaging;

namespace App {
    /// <summary>
    /// Ordered by Key alone, which is what lets List.BinarySearch and Sort work on the cache.
    /// </summary>
    sealed class ImageEntry : IComparable<ImageEntry> {
        public ImageSource Image;
        public string Key;

        /// <summary>
        /// With fake set, no bitmap is created and Image stays null, so the entry serves only as a
        /// search key.
        /// </summary>
        public ImageEntry(string path, bool fake = false) {
            if (fake) {
                Image = null;
            } else {
                Image = new BitmapImage(new Uri(path, UriKind.Relative));
            }
            Key = path;
        }

        public ImageEntry(string path, BitmapImage bitmapImage) {
            Image = bitmapImage;
            Key = path;
        }

        public ImageEntry(string path, WriteableBitmap bitmapImage) {
            Image = bitmapImage;
            Key = path;
        }

        public int CompareTo(ImageEntry other) {
            // Uses string.CompareTo, so the order is culture-sensitive; a null Key on this entry
            // throws here.
            return this.Key.CompareTo(other.Key);
        }
    }

    public sealed class ImageCache {
        List<ImageEntry> ImagesArray; //там у нас Image и Key

        public ImageCache() {
            ImagesArray = new List<ImageEntry>();
        }

        public ImageSource GetImage(string path) {
            ImageEntry search = new ImageEntry(path, true);
            // A non-negative result is the index of the matching entry; a negative result means
            // the key is not cached yet.
            int ind = ImagesArray.BinarySearch(search);
            if (ind >= 0) {
                return ImagesArray[ind].Image;
            } else {
                search = new ImageEntry(path);
                ImagesArray.Add(search);
                // The list must be re-sorted after every Add, or later binary searches can miss
                // entries.
                ImagesArray.Sort();
                return search.Image;
            }
        }

        public ImageSource LoadImage(string path) {
            return GetImage(path);
        }

        public void SetImage(string path, BitmapImage bitmapImage) {
            ImageEntry search = new ImageEntry(path, true);
            int ind = ImagesArray.BinarySearch(search);
            if (ind >= 0) {
                // The existing entry is updated in place, so the key and the list order stay
                // unchanged.
                ImagesArray[ind].Image = bitmapImage;
            } else {
                search = new ImageEntry(path, bitmapImage);
                ImagesArray.Add(search);
                ImagesArray.Sort();
            }
        }

        public void SetImage(string path, WriteableBitmap bitmapImage) {
            ImageEntry search = new ImageEntry(path, true);
            int ind = ImagesArray.BinarySearch(search);
            if (ind >= 0) {
                ImagesArray[ind].Image = bitmapImage;
            } else {
                search = new ImageEntry(path, bitmapImage);
                ImagesArray.Add(search);
                ImagesArray.Sort();
            }
        }
    }
}
