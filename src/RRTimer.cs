/*
 * Countdown timers that invoke a stored delegate once their time runs out, optionally repeating. A
 * timer is advanced either by the shared ticker's frame loop or by ManualTick. Tick counts down
 * and then calls ExcecuteTimer, which each generic subclass overrides to pass its stored arguments
 * to its own Action. Public flags for active, finished and paused state are flipped by Start,
 * Stop, Reset and Pause and checked at the top of every Tick.
 */
using System;
using UnityEngine;

namespace RR_Timers
{
    public class RRTimer
    {
        public bool bLooping = false;
        public bool bTimerFinished = false;
        public bool bActive = false;
        public double timeRemaining;
        public double timerLength;
        public int loopsLeft;
        /// <summary>
        /// Zero fires once, a positive n fires n+1 times, and a negative value repeats until Stop
        /// is called.
        /// </summary>
        public int loopCount;
        public bool bPaused = false;
        public bool bAutoTick = true;

        private Action action;
        
        public RRTimer(float TimerLength, Action Action, int LoopCount = 0, bool AutoTick = true)
        {
            action = Action;

            Init(TimerLength, LoopCount, AutoTick);
        }

        /// <summary>
        /// Used by the generic subclasses, which keep their own typed delegate, so the base action
        /// field stays null for them.
        /// </summary>
        protected RRTimer(float TimerLength, int LoopCount, bool AutoTick)
        {
            Init(TimerLength, LoopCount, AutoTick);
        }

        private void Init(float TimerLength, int LoopCount, bool AutoTick)
        {
            timerLength = TimerLength;
            bAutoTick = AutoTick;
            timeRemaining = timerLength;
            loopCount = LoopCount;

            loopsLeft = loopCount;

            bTimerFinished = false;
            bActive = true;

            // Start runs inside the base constructor, so an auto-ticked timer is registered before
            // a derived constructor stores its delegate and arguments; it can only fire on a later
            // Tick.
            Start();
        }

        protected virtual void ExcecuteTimer()
        {
            action();
        }

        public void ManualTick(double deltaTime)
        {
            // Ignored for auto-ticked timers, so the ticker's Update stays the only thing
            // advancing them.
            if (!bAutoTick)
                Tick(deltaTime);
        }
        internal void Tick(double gameDeltaTime)
        {
            if (bTimerFinished || !bActive || bPaused)
                return;

            // Firing happens on the first tick that finds the time at or below zero, not on the
            // tick that reaches it: length 1 with ticks of 0.5 goes 0.5, then 0, and fires on the
            // third tick.
            if (timeRemaining > 0f)
            {
                timeRemaining -= gameDeltaTime;
            }
            else
            {
                timeRemaining = 0.0f;

                ExcecuteTimer();

                // With loopCount 2, loopsLeft goes 2, 1, 0 across three firings and the fourth
                // firing check stops it; a negative loopCount keeps refilling regardless of
                // loopsLeft.
                if (loopsLeft > 0 || loopCount < 0)
                {
                    loopsLeft--;
                    timeRemaining = timerLength;
                }
                else
                {
                    Stop();
                }
            }
        }

        public void Start()
        {
            bPaused = false;

            // Reading Instance creates the ticker if none exists, so this branch normally
            // registers the timer, which AddTimer ignores if already listed.
            if (bAutoTick && RRTimerTicker.Instance)
            {
                bActive = true;
                bTimerFinished = false;
                RRTimerTicker.Instance.AddTimer(this);
            }
            else if (!bAutoTick)
            {
                bActive = true;
                bTimerFinished = false;
            }
        }
        public void Stop()
        {
            bTimerFinished = true;
            bActive = false;
        }
        /// <summary>
        /// Unlike Start, this does not register with the ticker; an auto-ticked timer already swept
        /// out for being inactive needs Start to tick again.
        /// </summary>
        public void Reset()
        {
            timeRemaining = timerLength;
            loopsLeft = loopCount;
            bActive = true;
            bPaused = false;
            bTimerFinished = false;
        }

        public void Pause()
        {
            bPaused = true;
        }

    }
    public class RRTimer<T1> : RRTimer
    {
        private Action<T1> action;
        protected T1 arg1;

        public RRTimer(float TimerLength, Action<T1> Action, T1 Arg1, int LoopCount = 0, bool AutoTick = true) : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;

            arg1 = Arg1;
        }

        protected RRTimer(float TimerLength, int LoopCount, bool AutoTick) : base(TimerLength, LoopCount, AutoTick)
        {

        }


        /// <summary>
        /// The argument fields are filled by the most derived constructor, after the base
        /// constructor has already run Init.
        /// </summary>
        protected override void ExcecuteTimer()
        {
            action(arg1);
        }
    }
    public class RRTimer<T1, T2> : RRTimer<T1>
    {
        private Action<T1, T2> action;
        protected T2 arg2;

        public RRTimer(float TimerLength, Action<T1, T2> Action, T1 Arg1, T2 Arg2, int LoopCount = 0, bool AutoTick = true) : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;

            arg1 = Arg1;
            arg2 = Arg2;
        }

        protected RRTimer(float TimerLength, int LoopCount, bool AutoTick) : base(TimerLength, LoopCount, AutoTick)
        {

        }

        protected override void ExcecuteTimer()
        {
            action(arg1, arg2);
        }
    }
    public class RRTimer<T1, T2, T3> : RRTimer<T1, T2>
    {
        private Action<T1, T2, T3> action;
        protected T3 arg3;

        public RRTimer(float TimerLength, Action<T1, T2, T3> Action, T1 Arg1, T2 Arg2, T3 Arg3, int LoopCount = 0, bool AutoTick = true) : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;

            arg1 = Arg1;
            arg2 = Arg2;
            arg3 = Arg3;
        }

        protected RRTimer(float TimerLength, int LoopCount, bool AutoTick) : base(TimerLength, LoopCount, AutoTick)
        {

        }

        protected override void ExcecuteTimer()
        {
            action(arg1, arg2, arg3);
        }
    }
    public class RRTimer<T1, T2, T3, T4> : RRTimer<T1, T2, T3>
    {
        private Action<T1, T2, T3, T4> action;
        protected T4 arg4;

        public RRTimer(float TimerLength, Action<T1, T2, T3, T4> Action, T1 Arg1, T2 Arg2, T3 Arg3, T4 Arg4, int LoopCount = 0, bool AutoTick = true) : base(TimerLength, LoopCount, AutoTick)
        {
            action = Action;

            arg1 = Arg1;
            arg2 = Arg2;
            arg3 = Arg3;
            arg4 = Arg4;
        }

        protected RRTimer(float TimerLength, int LoopCount, bool AutoTick) : base(TimerLength, LoopCount, AutoTick)
        {

        }

        protected override void ExcecuteTimer()
        {
            action(arg1, arg2, arg3, arg4);
        }
    }
}
