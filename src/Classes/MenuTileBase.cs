/*
 * Builds a 130-by-130 tile with a 5-pixel margin on the phone's accent colour and puts three
 * children in its single grid cell: an image that fills and crops to the square, a large title
 * centred on it and a small result line at the bottom.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// The level selector's tile: an image with the level's title over it and its result below.
    /// </summary>
    public class MenuTileBase : Grid
    {
        public Image Image;
        public TextBlock Title;
        public TextBlock PercentSolved;

        public MenuTileBase()
        {
            Width = 130;
            Height = 130;
            Margin = new Thickness(5, 5, 5, 5);
            Background = new SolidColorBrush((Color) Application.Current.Resources["PhoneAccentColor"]);
            Image = new Image();
            Image.Stretch = Stretch.UniformToFill;
            Title = new TextBlock();
            Title.FontSize = 40;
            Title.HorizontalAlignment = HorizontalAlignment.Center;
            Title.VerticalAlignment = VerticalAlignment.Center;
            PercentSolved = new TextBlock();
            PercentSolved.FontSize = 16;
            PercentSolved.HorizontalAlignment = HorizontalAlignment.Center;
            PercentSolved.VerticalAlignment = VerticalAlignment.Bottom;
            // Later children are drawn above earlier ones in the same cell, so adding the image
            // first keeps both text blocks on top of it.
            Children.Add(Image);
            Children.Add(Title);
            Children.Add(PercentSolved);
        }
    }
}
