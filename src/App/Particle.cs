/*
 * Draws one colored circle and moves it along an upward, side-to-side path each time Advance is
 * called. The owner sets Left, Top, BaseX, Amplitude, Spin, Scale and Angle, then calls Advance
 * once per frame; Restyle lets the owner reuse the same instance for a fresh particle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace App
{
    public sealed class Particle : Canvas
    {
        /// <summary>
        /// Horizontal swing in pixels on either side of BaseX.
        /// </summary>
        public double Amplitude;
        public double Angle;
        public double BaseX;
        Ellipse ellipse = new Ellipse();
        public double Spin = 5.0;
        public double Scale = 1.0;
        public Particle(Byte red, Byte green, Byte blue, double size, double opacity)
        {
            this.ellipse.Width = size;
            this.ellipse.Height = size;
            this.ellipse.Stroke = new SolidColorBrush(Color.FromArgb(255, red, green, blue));
            this.ellipse.Fill = new SolidColorBrush(Color.FromArgb(128, red, green, blue));
            this.ellipse.Opacity = opacity;
            // Shifting by half the size centers the ellipse on the canvas origin, so Left and Top
            // give the particle's center.
            this.ellipse.SetValue(Canvas.LeftProperty, -this.ellipse.Width / 2);
            this.ellipse.SetValue(Canvas.TopProperty, -this.ellipse.Height / 2);
            this.Children.Add(this.ellipse);
        }
		/// <summary>
		/// Changes the colors of the existing brushes instead of replacing them, so Stroke and Fill
		/// must still hold the SolidColorBrush set by the constructor.
		/// </summary>
		public void Restyle(Byte red, Byte green, Byte blue, double size, double opacity)
        {
            this.ellipse.Width = size;
            this.ellipse.Height = size;
            (this.ellipse.Stroke as SolidColorBrush).Color = Color.FromArgb(255, red, green, blue);
            (this.ellipse.Fill as SolidColorBrush).Color = Color.FromArgb(128, red, green, blue);
            this.ellipse.Opacity = opacity;
            this.ellipse.SetValue(Canvas.LeftProperty, -this.ellipse.Width / 2);
            this.ellipse.SetValue(Canvas.TopProperty, -this.ellipse.Height / 2);
		}
        public void Advance()
        {
            // Angle is in degrees; for example Angle 90 gives a sine of 1, placing Left at BaseX
            // plus Amplitude.
            double radians = this.Angle / 180 * Math.PI;
            this.Top -= this.Scale;
            this.Left = this.BaseX + Math.Sin(radians) * this.Amplitude;
            this.Angle += this.Spin;

            // Each call makes the circle 0.05 wider and taller, which ParticleField reads through
            // CurrentWidth.
            this.ellipse.Width = this.ellipse.Width + 0.05;
            this.ellipse.Height = this.ellipse.Height + 0.05;

            // Rise speed, turn rate and opacity shrink each call but stop near 0.05, 0.010 and
            // 0.100, so the particle keeps drifting upward and stays faintly visible.
            if (this.Scale > 0.05)
                this.Scale -= 0.001;
            if (this.Spin > 0.010)
                this.Spin -= 0.0004;
            if (this.ellipse.Opacity > 0.100)
                this.ellipse.Opacity = this.ellipse.Opacity - 0.001;
        }

        public double Left
        {
            get { return GetLeft(this); }
            set { SetLeft(this, value); }
        }
        public double Top
        {
            get { return GetTop(this); }
            set { SetTop(this, value); }
        }
        public double CurrentWidth
        {
            get { return this.ellipse.Width; }
        }

    }
}
