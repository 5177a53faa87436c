/*
 * Gives each thread its own Random, seeded from a shared counter that starts at the tick count.
 */
using System;
using System.Threading;

namespace Holdem
{
    public static class StaticRandom
    {
        private static int seed;

        /// <summary>
        /// Runs on each thread's first access, after the static constructor has set seed.
        /// </summary>
        private static ThreadLocal<Random> threadLocal = new ThreadLocal<Random>
            (() => new Random(Interlocked.Increment(ref seed)));

        static StaticRandom()
        {
            seed = Environment.TickCount;
        }

        public static Random Instance { get { return threadLocal.Value; } }
    }
}
