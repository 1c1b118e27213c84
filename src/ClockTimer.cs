/*
 * Raises Elapsed every IntervalSeconds seconds, measured against wall-clock time rather than by
 * counting timer events. A 100 ms drive timer polls the clock, and each poll compares the time
 * since the recorded start with the next second boundary. Start records that start time. Pause
 * saves the elapsed milliseconds, and Resume moves the start back by that amount. Stop clears the
 * second count.
 */
using System;
using System.Timers;

namespace DesktopTimer
{
    public class ClockTimer : IDisposable
    {
        public ClockTimer()
        {
            _driveTimer = new Timer(100);
            _driveTimer.Elapsed += DriveTimerOnElapsed;
        }

        public ClockTimer(int intervalSeconds) : this()
        {
            IntervalSeconds = intervalSeconds;
        }

        private readonly Timer _driveTimer;
        private double _startMilliseconds;
        private long _tickCount;
        private int _intervalSeconds = 1;
        private bool _enabled;
        private double _elapsedMilliseconds;

        public int IntervalSeconds
        {
            get => _intervalSeconds;
            // Values below 1 become 1, so the modulo check in DriveTimerOnElapsed never divides by
            // zero.
            set => _intervalSeconds = value < 1 ? 1 : value;
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                // Repeating the current value does nothing, so a second true leaves the start time
                // unchanged.
                if (value == _enabled) return;

                if (value)
                {
                    Start();
                }
                else
                {
                    Stop();
                }
            }
        }

        public event EventHandler<ElapsedEventArgs> Elapsed;

        public void Start()
        {
            _driveTimer.Start();
            _enabled = true;
            _startMilliseconds =
                TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds;
        }

        public void Pause()
        {
            _driveTimer.Stop();
            _elapsedMilliseconds = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds - _startMilliseconds;
        }

        public void Resume()
        {
            _driveTimer.Start();
            // If paused 2500 ms after start, the start becomes now minus 2500, so later thresholds
            // continue from there.
            _startMilliseconds = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds - _elapsedMilliseconds;
        }

        public void Stop()
        {
            _driveTimer.Stop();
            _tickCount = 0;
            _enabled = false;
        }

        private void DriveTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            double nowMilliseconds = TimeSpan.FromTicks(DateTime.Now.Ticks)
                .TotalMilliseconds;

            //第一秒的时候可能并不是整秒的开始 多等一次 确保第一秒是从整秒开始
            if (_tickCount == 0 && Math.Abs(nowMilliseconds - _startMilliseconds) < 100) return;

            // A second is counted at 900 ms past each boundary: tick 1 at 900 ms or later, tick 2
            // at 1900 ms. At most one second is counted per poll.
            if (Math.Abs(nowMilliseconds - _startMilliseconds) >= _tickCount * 1000 + 900)
            {
                _tickCount++;

                // With IntervalSeconds 3, the event fires on ticks 3, 6, 9 and so on.
                if (_tickCount % IntervalSeconds == 0)
                {
                    Elapsed?.Invoke(this, elapsedEventArgs);
                }
            }
        }

        public void Dispose()
        {
            _driveTimer?.Dispose();
        }
    }
}
