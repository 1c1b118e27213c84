/*
 * Shows a running count as hh:mm:ss in a window, where each raise of the ClockTimer's Elapsed
 * event adds one second. The start, pause, resume and stop buttons are forwarded to the timer, and
 * stop also resets the shown count to zero. Closing the window disposes the timer.
 */
using System;
using System.Timers;
using System.Windows;

namespace DesktopTimer
{
    public partial class TimerWindow : Window
    {
        public TimerWindow()
        {
            InitializeComponent();
            _clockTimer.Elapsed += ClockTimerOnElapsed;
        }

        private readonly ClockTimer _clockTimer = new ClockTimer();
        private TimeSpan _counted;

        private void ClockTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // The sum is computed inside the dispatched lambda, so both the read and the write of
            // _counted happen on the UI thread and cannot overlap with ShowCounted calls from the
            // buttons.
            Dispatcher.InvokeAsync(() => ShowCounted(_counted + TimeSpan.FromSeconds(1)));
        }

        private void ShowCounted(TimeSpan counted)
        {
            _counted = counted;
            TimeText.Text = counted.ToString(@"hh\:mm\:ss");
        }

        private void OnStart(object sender, RoutedEventArgs e)
        {
            _clockTimer.Enabled = true;
        }

        private void OnPause(object sender, RoutedEventArgs e)
        {
            _clockTimer.Pause();
        }

        private void OnResume(object sender, RoutedEventArgs e)
        {
            _clockTimer.Resume();
        }

        private void OnStop(object sender, RoutedEventArgs e)
        {
            _clockTimer.Enabled = false;
            ShowCounted(TimeSpan.Zero);
        }

        private void OnClosed(object sender, EventArgs e)
        {
            _clockTimer.Dispose();
        }
    }
}
