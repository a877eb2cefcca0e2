/*
 * Animates a fixed number of particles rising across a transparent canvas. The constructor fills
 * the list and starts a timer that Unloaded stops and Loaded restarts. Each tick advances every
 * particle and, once one rises past the top edge or grows too wide, gives it new random settings
 * in place, so the child count stays equal to count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace App
{
    public sealed class ParticleField : Canvas
    {
        int count;
        DispatcherTimer timer = new DispatcherTimer();
        List<Particle> particles = new List<Particle>();
        private System.Random random = new System.Random((int)DateTime.Now.Ticks);

        public ParticleField(int count)
        {
            this.count = count;
            // 41 ms gives about 24 frames per second.
            this.timer.Interval = new TimeSpan(0, 0, 0, 0, 41);
            this.timer.Tick += new EventHandler(this.Timer_Tick);
            this.Populate();
            this.timer.Start();
            this.Loaded += (sender, e) => this.timer.Start();
            this.Unloaded += (sender, e) => this.timer.Stop();
            Background = new SolidColorBrush(Colors.Transparent);
        }
        /// <summary>
        /// Lower bound for each color channel, which keeps particles from being near-black.
        /// </summary>
        static double minChannel = 16.0;
        private double RandomBetween(double min, double max)
        {
            // NextDouble is in [0,1), so results fall in (min, max]; for min 2, max 14 and
            // NextDouble 0.25 this gives 14 - 12 * 0.25 = 11.
            return max - (max - min) * this.random.NextDouble();
        }
        public void Populate()
        {
            // Only fills up to count, so a repeat call adds nothing while the list is full.
            while (this.particles.Count < this.count)
            {
                double size = RandomBetween(2.00, 14.00);
                Byte red = (byte)RandomBetween(minChannel, 255);
                Byte green = (byte)RandomBetween(minChannel, 255);
                Byte blue = (byte)RandomBetween(minChannel, 255);
                double opacity = RandomBetween(0.3, 0.5);
                Particle particle = new Particle(red, green, blue, size, opacity);
                // During the constructor the canvas has not been laid out, so ActualWidth and
                // ActualHeight are 0 and the first batch starts at the origin until recycled.
                particle.Left = this.ActualWidth * this.random.NextDouble();
                particle.Top = this.ActualHeight * this.random.NextDouble();
                particle.BaseX = particle.Left;
                particle.Scale = RandomBetween(0.5, 2.5);
                particle.Amplitude = RandomBetween(10.0, 50.0);
                // Truncation turns the (2, 4] range into 2 or 3, or 4 only at the exact top.
                particle.Spin = (int)RandomBetween(2.00, 4.00);
                particle.Angle = (int)(180 * this.random.NextDouble());
                particle.Advance();
                this.particles.Add(particle);
                this.Children.Add(particle);
            }
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            for (int index = 0; index < this.particles.Count; index++)
            {
                Particle particle = this.particles[index];
                particle.Advance();
                // A particle is recycled once it is a full width above the top edge, or once
                // growth of 0.05 per tick takes it past 40 wide.
                if (particle.Top + particle.CurrentWidth < 0 || particle.CurrentWidth > 40)
                {
                    double size = RandomBetween(2.00, 14.00);
                    Byte red = (byte)RandomBetween(minChannel, 255);
                    Byte green = (byte)RandomBetween(minChannel, 255);
                    Byte blue = (byte)RandomBetween(minChannel, 255);
                    double opacity = RandomBetween(0.3, 0.5);
                    // The same Particle object is reused, so no children are added to or removed
                    // from the canvas.
                    particle.Restyle(red, green, blue, size, opacity);
                    particle.Left = this.ActualWidth * this.random.NextDouble();
                    particle.Top = this.ActualHeight * this.random.NextDouble();
                    particle.BaseX = particle.Left;
                    particle.Scale = RandomBetween(0.5, 2.5);
                    // 0010 is read as the decimal number 10.
                    particle.Amplitude = RandomBetween(0010, 50.00);
                    particle.Spin = (int)RandomBetween(2.00, 4.00);
                    particle.Angle = (int)(180 * this.random.NextDouble());
                    particle.Advance();
                }
            }
        }
    }
}
