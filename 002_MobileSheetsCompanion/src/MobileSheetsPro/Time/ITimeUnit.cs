/*
 * Converts durations between nanoseconds, microseconds, milliseconds, seconds, minutes and hours,
 * and uses those conversions to block for a timeout given in any unit. Each concrete class treats
 * its argument as a count of its own unit. Converting to a smaller unit multiplies through X,
 * which saturates at the long limits, and converting to a larger unit divides, truncating toward
 * zero. Convert(d, u) reads d in unit u and expresses it in the receiving unit by calling u's
 * matching To method. The timed helpers split a timeout into whole milliseconds plus leftover
 * nanoseconds for the wait call.
 */
namespace MobileSheetsPro.Time;

using System;
using System.Threading;

public abstract class TimeUnit
{
    /// <summary>
    /// C0 to C6 hold the number of nanoseconds in one nanosecond, microsecond, millisecond, second,
    /// minute, hour and day, in that order; for example, C4 = 10^9 × 60 = 60,000,000,000.
    /// </summary>
    protected const long C0 = 1L;
    protected const long C1 = C0 * 1000L;
    protected const long C2 = C1 * 1000L;
    protected const long C3 = C2 * 1000L;
    protected const long C4 = C3 * 60L;
    protected const long C5 = C4 * 60L;
    protected const long C6 = C5 * 24L;

    protected const long MAX = long.MaxValue;

    public abstract long ToNanos(long d);

    public abstract long ToMicros(long d);

    public abstract long ToMillis(long d);

    public abstract long ToSeconds(long d);

    public abstract long ToMinutes(long d);

    public abstract long ToHours(long d);

    public abstract long ToDays(long d);

    public abstract long Convert(long d, TimeUnit u);

    /// <summary>
    /// Returns the nanoseconds left over after m whole milliseconds are taken out of d; units of a
    /// millisecond or larger return zero.
    /// </summary>
    protected abstract int ExcessNanos(long d, long m);

    /// <summary>
    /// Multiplies d by m, but returns long.MaxValue or long.MinValue when |d| exceeds over. Callers
    /// pass over as long.MaxValue / m rounded down. For example, milliseconds to nanoseconds uses m
    /// = 1,000,000 and over = 9223372036854, so d = 10^13 saturates instead of wrapping.
    /// </summary>
    protected static long X(long d, long m, long over)
    {
        if (d > over) return long.MaxValue;
        if (d < -over) return long.MinValue;
        return d * m;
    }

    /// <summary>
    /// A timeout of zero or less returns at once without waiting. The TimeSpan form counts
    /// 100-nanosecond ticks: 1,500,000 ns gives ms = 1 and ns = 500,000, so 1 × 10,000 + 5,000 =
    /// 15,000 ticks, which is 1.5 ms. As with Monitor.Wait in general, the caller must hold the
    /// lock on obj.
    /// </summary>
    public void TimedWait(object obj, long timeout)
    {
        if (timeout > 0)
        {
            var ms = ToMillis(timeout);
            int ns = ExcessNanos(timeout, ms);
            if (ns > 0)
            {
                Monitor.Wait(obj, new TimeSpan(ms * 10000 + (ns / 100)));
            }
            else
            {
                Monitor.Wait(obj, (int)ms);
            }
        }
    }

    /// <summary>
    /// Uses the same split as TimedWait but blocks until the thread ends or the timeout passes; a
    /// timeout of zero or less skips the join.
    /// </summary>
    public void TimedJoin(Thread thread, long timeout)
    {
        if (timeout > 0)
        {
            long ms = ToMillis(timeout);
            int ns = ExcessNanos(timeout, ms);
            if (ns > 0)
            {
                thread.Join(new TimeSpan(ms * 10000 + (ns / 100)));
            }
            else
            {
                thread.Join((int)ms);
            }
        }
    }

    /// <summary>
    /// Applies the same split to Thread.Sleep; any remainder under 100 nanoseconds is dropped by
    /// the integer division.
    /// </summary>
    public void Sleep(long timeout)
    {
        if (timeout > 0)
        {
            long ms = ToMillis(timeout);
            int ns = ExcessNanos(timeout, ms);
            if (ns > 0)
            {
                Thread.Sleep(new TimeSpan(ms * 10000 + (ns / 100)));
            }
            else
            {
                Thread.Sleep((int)ms);
            }
        }
    }
}

public class NANOSECONDS : TimeUnit
{
    public override long ToNanos(long d)
    {
        return d;
    }

    public override long ToMicros(long d)
    {
        return d / C1;
    }

    public override long ToMillis(long d)
    {
        // The division truncates, so 1,999,999 ns gives 1 ms.
        return d / C2;
    }

    public override long ToSeconds(long d)
    {
        return d / C3;
    }

    public override long ToMinutes(long d)
    {
        return d / C4;
    }

    public override long ToHours(long d)
    {
        return d / C5;
    }

    public override long ToDays(long d)
    {
        return d / C6;
    }

    public override long Convert(long d, TimeUnit u)
    {
        return u.ToNanos(d);
    }

    protected override int ExcessNanos(long d, long m)
    {
        // Subtracts the whole milliseconds back out of d; for example, d = 2,000,300 ns with m = 2
        // gives 300.
        return (int)(d - (m * C2));
    }
}

public class MICROSECONDS : TimeUnit
{
    public override long ToNanos(long d)
    {
        return X(d, C1, 9223372036854775L);
    }

    public override long ToMicros(long d)
    {
        return d;
    }

    public override long ToMillis(long d)
    {
        return d / C1;
    }

    public override long ToSeconds(long d)
    {
        return d / C2;
    }

    public override long ToMinutes(long d)
    {
        return d / (C2 * 60L);
    }

    public override long ToHours(long d)
    {
        return d / (C2 * 60L * 60L);
    }

    public override long ToDays(long d)
    {
        return d / (C2 * 60L * 60L * 24L);
    }

    public override long Convert(long d, TimeUnit u)
    {
        return u.ToMicros(d);
    }

    protected override int ExcessNanos(long d, long m)
    {
        // Scales d to nanoseconds before subtracting; for example, 1500 µs with m = 1 gives
        // 1,500,000 − 1,000,000 = 500,000.
        return (int)((d * C1) - (m * C2));
    }
}

public class MILLISECONDS : TimeUnit
{
    public override long ToNanos(long d)
    {
        return X(d, C2, 9223372036854L);
    }

    public override long ToMicros(long d)
    {
        return X(d, C1, 9223372036854775L);
    }

    public override long ToMillis(long d)
    {
        return d;
    }

    public override long ToSeconds(long d)
    {
        return d / C1;
    }

    public override long ToMinutes(long d)
    {
        return d / (C1 * 60L);
    }

    public override long ToHours(long d)
    {
        return d / (C1 * 60L * 60L);
    }

    public override long ToDays(long d)
    {
        return d / (C1 * 60L * 60L * 24L);
    }

    public override long Convert(long d, TimeUnit u)
    {
        return u.ToMillis(d);
    }

    protected override int ExcessNanos(long d, long m)
    {
        return 0;
    }
}

public class SECONDS : TimeUnit
{
    public override long ToNanos(long d)
    {
        return X(d, C3, 9223372036L);
    }

    public override long ToMicros(long d)
    {
        return X(d, C2, 9223372036854L);
    }

    public override long ToMillis(long d)
    {
        return X(d, C1, 9223372036854775L);
    }

    public override long ToSeconds(long d)
    {
        return d;
    }

    public override long ToMinutes(long d)
    {
        return d / (60L);
    }

    public override long ToHours(long d)
    {
        return d / (60L * 60L);
    }

    public override long ToDays(long d)
    {
        return d / (60L * 60L * 24L);
    }

    public override long Convert(long d, TimeUnit u)
    {
        return u.ToSeconds(d);
    }

    protected override int ExcessNanos(long d, long m)
    {
        return 0;
    }
}

public class MINUTES : TimeUnit
{
    public override long ToNanos(long d)
    {
        // 153722867 is long.MaxValue / 60,000,000,000 rounded down, the largest number of minutes
        // that fits in nanoseconds.
        return X(d, C4, 153722867L);
    }

    public override long ToMicros(long d)
    {
        return X(d, C2 * 60L, 153722867280L);
    }

    public override long ToMillis(long d)
    {
        return X(d, C1 * 60L, 153722867280912L);
    }

    public override long ToSeconds(long d)
    {
        return X(d, 60L, 153722867280912930L);
    }

    public override long ToMinutes(long d)
    {
        return d;
    }

    public override long ToHours(long d)
    {
        return d / (60L);
    }

    public override long ToDays(long d)
    {
        return d / (60L * 24L);
    }

    public override long Convert(long d, TimeUnit u)
    {
        return u.ToMinutes(d);
    }

    protected override int ExcessNanos(long d, long m)
    {
        return 0;
    }
}

public class HOURS : TimeUnit
{
    public override long ToNanos(long d)
    {
        return X(d, C5, 2562047L);
    }

    public override long ToMicros(long d)
    {
        return X(d, C2 * 3600L, 2562047788L);
    }

    public override long ToMillis(long d)
    {
        return X(d, C1 * 3600L, 2562047788015L);
    }

    public override long ToSeconds(long d)
    {
        return X(d, 3600L, 2562047788015215L);
    }

    public override long ToMinutes(long d)
    {
        return X(d, 60L, 153722867280912930L);
    }

    public override long ToHours(long d)
    {
        return d;
    }

    public override long ToDays(long d)
    {
        return d / 24L;
    }

    public override long Convert(long d, TimeUnit u)
    {
        return u.ToHours(d);
    }

    protected override int ExcessNanos(long d, long m)
    {
        return 0;
    }
}
