using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;

namespace DesktopTimer.Tests
{
    public class ClockTimerTests
    {
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private readonly ConcurrentQueue<long> _raised = new ConcurrentQueue<long>();

        private ClockTimer Record(ClockTimer timer)
        {
            timer.Elapsed += (sender, e) => _raised.Enqueue(_clock.ElapsedMilliseconds);
            return timer;
        }

        private long[] RaisedAfter(int milliseconds, long since = 0)
        {
            Thread.Sleep(milliseconds);
            return _raised.Where(t => t >= since).ToArray();
        }

        [Fact]
        public void Start_RaisesElapsedOnceASecond()
        {
            using var timer = Record(new ClockTimer());
            timer.Start();

            var raised = RaisedAfter(3400);

            Assert.Equal(3, raised.Length);
            for (var i = 0; i < 3; i++)
            {
                Assert.True(raised[i] >= (i + 1) * 1000 - 400);
            }
        }

        [Fact]
        public void Interval_RaisesOnlyOnEveryNthSecond()
        {
            using var timer = Record(new ClockTimer(2));
            timer.Start();

            Assert.True(Assert.Single(RaisedAfter(2800)) >= 1600);
        }

        [Fact]
        public void IntervalBelowOneFromConstructor_CountsAsOne()
        {
            using var timer = Record(new ClockTimer(0));
            timer.Start();

            Assert.Single(RaisedAfter(1400));
        }

        [Fact]
        public void PauseAndResume_SkipThePausedTime()
        {
            using var timer = Record(new ClockTimer());
            timer.Start();
            Thread.Sleep(1300);
            timer.Pause();

            Assert.Single(RaisedAfter(1200));

            timer.Resume();
            var resumed = _clock.ElapsedMilliseconds;
            Assert.True(Assert.Single(RaisedAfter(1200, resumed)) >= resumed + 300);
        }

        [Fact]
        public void Enabled_StopsAndRestartsFromTheFirstSecond()
        {
            using var timer = Record(new ClockTimer());
            timer.Enabled = true;
            Thread.Sleep(500);
            timer.Enabled = true;

            Assert.Single(RaisedAfter(900));

            timer.Enabled = false;
            Assert.Single(RaisedAfter(1000));

            timer.Enabled = true;
            var restarted = _clock.ElapsedMilliseconds;

            Assert.Single(RaisedAfter(1500, restarted));
        }
    }
}
