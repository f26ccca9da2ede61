/*
 * Tests for the timers that run each one through the engine's frame loop and check, by frame
 * number, which callbacks fired and when. Each test makes timers that register with the ticker,
 * then calls RunFrames, which raises the frame counter before each engine frame so that a callback
 * adding `frame` records the frame it ran in. Timers stopped by frame updates and timers moved
 * only by ManualTick are both covered, as is the ticker singleton being remade.
 */
using System.Collections.Generic;
using RR_Timers;
using UnityEngine;
using Xunit;

// The ticker's timer list is static and shared, so tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RR_Timers.Tests
{
    public class RRTimerTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so the counter and the list start
        /// empty every time.
        /// </summary>
        int frame;
        List<int> fired = new List<int>();

        /// <summary>
        /// Does the engine's part: frames of 0.6 seconds, so a timer of length 1 fires on the third.
        /// </summary>
        void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The counter rises first, so frames are numbered from 1: frame 1 ends at 0.6 s,
                // frame 2 at 1.2 s and frame 3 at 1.8 s.
                frame++;
                Engine.RunFrame(0.6f);
            }
        }

        [Fact]
        public void OneShotTimerFiresOnThirdFrameThenIsFinishedAndDropped()
        {
            RRTimer timer = new RRTimer(1f, () => fired.Add(frame));
            RunFrames(6);
            Assert.Equal(new[] { 3 }, fired);
            Assert.True(timer.bTimerFinished);

            // Reset does not re-register, so a dropped timer stays still.
            timer.Reset();
            RunFrames(6);
            Assert.Equal(new[] { 3 }, fired);
        }

        [Fact]
        public void LoopCountFiresOneMoreTimeAndNegativeRepeatsUntilStop()
        {
            // A loop count of 2 gives three runs, on frames 3, 6 and 9, with nothing on frames 12
            // or 15.
            new RRTimer(1f, () => fired.Add(frame), 2);
            int endlessCount = 0;
            // A count of -1 repeats with no limit, so it fires every third frame: five times in 15
            // frames.
            RRTimer endless = new RRTimer(1f, () => endlessCount++, -1);
            RunFrames(15);
            Assert.Equal(new[] { 3, 6, 9 }, fired);
            Assert.Equal(5, endlessCount);

            endless.Stop();
            RunFrames(6);
            Assert.Equal(5, endlessCount);
        }

        [Fact]
        public void ManualTimerMovesOnlyByManualTickAndAutoTimerIgnoresIt()
        {
            int manualCount = 0;
            RRTimer manual = new RRTimer(1f, () => manualCount++, 0, false);
            RRTimer auto = new RRTimer(1f, () => fired.Add(frame));
            for (int i = 0; i < 3; i++)
            {
                // These ticks must not move a timer that frames drive, or the auto timer would
                // fire before frame 3.
                auto.ManualTick(0.6);
            }
            RunFrames(2);
            Assert.Empty(fired);
            Assert.Equal(0, manualCount);

            manual.ManualTick(0.6);
            manual.ManualTick(0.6);
            Assert.Equal(0, manualCount);
            manual.ManualTick(0.6);
            Assert.Equal(1, manualCount);
            // Only this third frame fires the auto timer, so the three earlier ManualTick calls
            // added no time.
            RunFrames(1);
            Assert.Equal(new[] { 3 }, fired);
        }

        [Fact]
        public void ArgumentTimersHandTheirArgumentsToTheCallback()
        {
            List<string> calls = new List<string>();
            new RRTimer<int>(0f, (A) => calls.Add($"{A}"), 1);
            new RRTimer<int, string>(0f, (A, B) => calls.Add($"{A} {B}"), 1, "b");
            new RRTimer<int, string, char>(0f, (A, B, C) => calls.Add($"{A} {B} {C}"), 1, "b", 'c');
            new RRTimer<int, string, char, bool>(0f, (A, B, C, D) => calls.Add($"{A} {B} {C} {D}"), 1, "b", 'c', true);
            RunFrames(3);
            // Zero-length timers fire on the same frame, and the list must hold them in the order
            // they were made.
            Assert.Equal(new[] { "1", "1 b", "1 b c", "1 b c True" }, calls);
        }

        [Fact]
        public void PauseHoldsTimeAndStartResumesIt()
        {
            RRTimer timer = new RRTimer(1f, () => fired.Add(frame));
            RunFrames(1);
            timer.Pause();
            // Frames 2 to 6 pass while paused; the 0.6 s from frame 1 is kept.
            RunFrames(5);
            Assert.True(timer.bActive);
            timer.Start();
            RunFrames(3);
            // After Start, frames 7 and 8 add 1.2 s to the kept 0.6 s, so the timer fires on frame
            // 8.
            Assert.Equal(new[] { 8 }, fired);
        }

        [Fact]
        public void StopDropsTimerAndResetThenStartRunsItInFull()
        {
            RRTimer timer = new RRTimer(1f, () => fired.Add(frame), 1);
            RunFrames(4);
            timer.Stop();
            RunFrames(1);
            timer.Reset();
            RunFrames(5);
            Assert.Equal(new[] { 3 }, fired);

            // Reset restored the full length and both runs, and Start registered the timer again.
            timer.Start();
            RunFrames(9);
            Assert.Equal(new[] { 3, 13, 16 }, fired);
        }

        [Fact]
        public void TickerInstanceIsMadeOnceAndHidden()
        {
            RRTimerTicker ticker = RRTimerTicker.Instance;
            Assert.Same(ticker, RRTimerTicker.Instance);
            Assert.Equal(HideFlags.HideInHierarchy, ticker.gameObject.hideFlags);
        }

        [Fact]
        public void AddTimerSkipsDuplicatesAndRemoveTimerStopsTicking()
        {
            RRTimer timer = new RRTimer(1f, () => fired.Add(frame), -1);
            RRTimerTicker.Instance.AddTimer(timer);
            RunFrames(3);
            // A single entry after three frames shows that the second AddTimer call did not make
            // the timer tick twice a frame.
            Assert.Equal(new[] { 3 }, fired);

            RRTimerTicker.Instance.RemoveTimer(timer);
            RunFrames(6);
            Assert.Equal(new[] { 3 }, fired);
            timer.Stop();
        }

        [Fact]
        public void DestroyedTickerDropsItsTimersAndANewTickerTakesOver()
        {
            int oldCount = 0;
            RRTimerTicker oldTicker = RRTimerTicker.Instance;
            new RRTimer(1f, () => oldCount++);
            // Destroying the GameObject also destroys the ticker, so the engine stops updating it
            // and the first timer never fires.
            UnityEngine.Object.Destroy(oldTicker.gameObject);

            new RRTimer(1f, () => fired.Add(frame));
            // Instance is read after the new timer is made, and it must now be a fresh ticker.
            Assert.NotSame(oldTicker, RRTimerTicker.Instance);
            RunFrames(3);
            Assert.Equal(0, oldCount);
            Assert.Equal(new[] { 3 }, fired);
        }
    }
}
