/*
 * Pumps the XNA framework dispatcher from a dispatcher timer that runs while the application
 * service is started.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Xna.Framework;

namespace App
{
    public sealed class FrameTimerService : IApplicationService
    {
        DispatcherTimer timer;

        public FrameTimerService()
        {
            timer = new DispatcherTimer();
            // 333333 ticks is about 33.3 milliseconds, which gives roughly 30 updates per second.
            timer.Interval = TimeSpan.FromTicks(333333);
            timer.Tick += OnTimerTick;
            // One update runs at construction, before the timer starts.
            FrameworkDispatcher.Update();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            FrameworkDispatcher.Update();
        }

        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            timer.Start();
        }

        void IApplicationService.StopService()
        {
            timer.Stop();
        }
    }
}
