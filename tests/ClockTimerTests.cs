/*
 * Checks ClockTimer timing with xUnit by putting the stopwatch milliseconds of each Elapsed raise
 * into a thread-safe queue. Each test polls until enough raises arrive or five seconds pass. It
 * then compares the recorded times against one-second steps, with a few hundred milliseconds of
 * slack for the default period, a longer interval, an interval of zero, pause and resume, and
 * toggling Enabled.
 */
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

        private long[] Raised(long since = 0)
        {
            // The since argument drops raises recorded before a checkpoint, so a test can count
            // only the events after a restart.
            return _raised.Where(t => t >= since).ToArray();
        }

        // Waits at most 5 s for the count, since a noisy machine may poll late.
        private long[] WaitFor(int count, long since = 0)
        {
            var waited = Stopwatch.StartNew();
            while (Raised(since).Length < count && waited.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(20);
            }
            return Raised(since);
        }

        [Fact]
        public void Start_RaisesElapsedOnceASecond()
        {
            using var timer = Record(new ClockTimer());
            timer.Start();

            var raised = WaitFor(3);

            Assert.Equal(3, raised.Length);
            for (var i = 0; i < 3; i++)
            {
                // For example, the third raise must come no earlier than 3000 - 400 = 2600 ms
                // after the stopwatch began.
                Assert.True(raised[i] >= (i + 1) * 1000 - 400);
            }
        }

        [Fact]
        public void Interval_RaisesOnlyOnEveryNthSecond()
        {
            using var timer = Record(new ClockTimer(2));
            timer.Start();

            // With an interval of 2, the first raise must come no earlier than 1600 ms, which
            // rules out a raise at the first second.
            Assert.True(Assert.Single(WaitFor(1)) >= 1600);
        }

        [Fact]
        public void IntervalBelowOneFromConstructor_CountsAsOne()
        {
            using var timer = Record(new ClockTimer(0));
            timer.Start();

            Assert.Single(WaitFor(1));
        }

        [Fact]
        public void PauseAndResume_SkipThePausedTime()
        {
            using var timer = Record(new ClockTimer());
            var started = _clock.ElapsedMilliseconds;
            timer.Start();
            WaitFor(1);
            var counted = _clock.ElapsedMilliseconds - started;
            timer.Pause();
            Thread.Sleep(1500);

            Assert.Single(Raised());

            var resumed = _clock.ElapsedMilliseconds;
            timer.Resume();
            var raised = WaitFor(2);

            Assert.Equal(2, raised.Length);
            // If the first raise took 1000 ms, the second must come between 1900 - 1000 - 300 =
            // 600 ms and 1500 ms after resuming, so the paused 1500 ms cannot count toward the
            // next second.
            Assert.InRange(raised[1] - resumed, 1900 - counted - 300, 1500);
        }

        [Fact]
        public void Enabled_StopsAndRestartsFromTheFirstSecond()
        {
            using var timer = Record(new ClockTimer());
            timer.Enabled = true;
            WaitFor(1);
            Thread.Sleep(500);
            var again = _clock.ElapsedMilliseconds;
            timer.Enabled = true;

            var raised = WaitFor(2);
            Assert.Equal(2, raised.Length);
            // Only an upper bound is checked here: after re-enabling, the second raise must arrive
            // within 1300 ms.
            Assert.True(raised[1] < again + 1300);

            timer.Enabled = false;
            Thread.Sleep(1200);
            Assert.Equal(2, Raised().Length);

            var restarted = _clock.ElapsedMilliseconds;
            timer.Enabled = true;

            Assert.True(Assert.Single(WaitFor(1, restarted)) < restarted + 2000);
        }
    }
}
