using System.Collections.Generic;

internal static class ByteStreamExtensions
{
    public static IEnumerable<ulong> UInt64Range(ulong start, ulong end, ulong step)
    {
        // A zero step would never advance the loop, so it is treated as 1.
        if (step == 0)
        {
            step = 1;
        }

        if (start <= end)
        {
            for (ulong current = start; current <= end; current += step)
            {
                yield return current;
                // Stopping before the add keeps current + step from wrapping past ulong.MaxValue;
                // for example, 0 to 10 by 4 yields 0, 4, 8.
                if (end - current < step)
                    yield break;
            }
        }
        else
        {
            for (ulong current = start; current >= end; current -= step)
            {
                yield return current;
                // Stopping before the subtract keeps current - step from wrapping below zero when
                // end is 0.
                if (current - end < step)
                    yield break;
            }
        }
    }
}
