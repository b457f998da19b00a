// Stand-in for DOTween, not to be had here: delayed calls on a clock that frames advance.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOVirtual
    {
        private static readonly PriorityQueue<Action, (float, int)> pending = new();
        private static float now;
        private static int scheduled;

        public static void DelayedCall(float delay, Action callback)
        {
            pending.Enqueue(callback, (now + delay, scheduled++));
        }

        // Moves the clock on, running calls that fall due in time order; tells if any are pending.
        public static bool Advance(float seconds)
        {
            float end = now + seconds;

            while (pending.TryPeek(out Action callback, out (float due, int) next) && next.due <= end)
            {
                pending.Dequeue();
                now = next.due;
                callback();
            }

            now = end;
            return pending.Count > 0;
        }
    }
}
