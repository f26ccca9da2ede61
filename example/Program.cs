using System;
using RR_Timers;
using UnityEngine;

namespace RR_Timers.Example
{
    /// <summary>
    /// Makes three timers as a game script would, then does the engine's part: ten frames of half a
    /// second each.
    /// </summary>
    public static class Program
    {
        static int frame;

        public static void Main()
        {
            new RRTimer(1f, () => Console.WriteLine($"frame {frame}: one-shot timer fired"));
            new RRTimer<string, int>(0.5f, (Item, Amount) => Console.WriteLine($"frame {frame}: looping timer fired with {Item}, {Amount}"), "coins", 5, 2);
            RRTimer manualTimer = new RRTimer(2f, () => Console.WriteLine($"frame {frame}: manual timer fired"), 0, false);

            for (frame = 1; frame <= 10; frame++)
            {
                Engine.RunFrame(0.5f);
                manualTimer.ManualTick(0.5f);
            }
        }
    }
}
