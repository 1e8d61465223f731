// Stands in for Mono.Android's Android.OS: bundles, the build, handlers and the main thread's one in-order queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;

namespace Android.OS;

public class Bundle : Java.Lang.Object
{
}

public enum BuildVersionCodes
{
    P = 28
}

public static class Build
{
    // The build's tags; "test-keys" marks a rooted build.
    public static string Tags { get; set; } = "release-keys";

    public static class VERSION
    {
        public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;
    }
}

public interface IBinder : IJavaObject
{
}

public class Binder : Java.Lang.Object, IBinder
{
}

public class Handler : Java.Lang.Object
{
    public bool Post(Action action) => PostDelayed(action, 0);
    public bool Post(Java.Lang.IRunnable runnable) => PostDelayed(runnable.Run, 0);

    public bool PostDelayed(Action action, long delayMillis)
    {
        MainQueue.Post(action, delayMillis);
        return true;
    }
}

// The main thread's one in-order queue of posted work, run by Application.RunMainLoop / RunPending.
internal static class MainQueue
{
    static readonly object s_lock = new object();
    static readonly List<KeyValuePair<long, Action>> s_items = new List<KeyValuePair<long, Action>>();
    static TaskCompletionSource s_posted = new TaskCompletionSource();

    public static readonly SynchronizationContext Context = new MainContext();

    public static void Post(Action work, long delayMillis = 0)
    {
        lock (s_lock)
        {
            long due = Environment.TickCount64 + delayMillis;
            int i = s_items.Count;
            while (i > 0 && s_items[i - 1].Key > due)
                i--;
            s_items.Insert(i, new KeyValuePair<long, Action>(due, work));
            s_posted.TrySetResult();
        }
    }

    public static void Execute(Action work)
    {
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(Context);
        try
        {
            work();
        }
        catch (Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            AndroidEnvironment.Raise(args);
            if (!args.Handled)
                throw;
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }
    }

    static Action Take(long now)
    {
        lock (s_lock)
        {
            if (s_items.Count == 0 || s_items[0].Key > now)
                return null;
            var work = s_items[0].Value;
            s_items.RemoveAt(0);
            return work;
        }
    }

    public static void RunPending()
    {
        long now = Environment.TickCount64;
        int count;
        lock (s_lock)
            count = s_items.Count(i => i.Key <= now);
        for (Action work; count-- > 0 && (work = Take(now)) != null;)
            Execute(work);
    }

    public static void Run(TimeSpan time)
    {
        long deadline = Environment.TickCount64 + (long)time.TotalMilliseconds;
        while (true)
        {
            var work = Take(Environment.TickCount64);
            if (work != null)
            {
                Execute(work);
                continue;
            }
            Task posted;
            long wait;
            lock (s_lock)
            {
                long now = Environment.TickCount64;
                if (now >= deadline)
                    return;
                long next = s_items.Count > 0 ? Math.Min(s_items[0].Key, deadline) : deadline;
                wait = Math.Max(1, next - now);
                if (s_posted.Task.IsCompleted)
                    s_posted = new TaskCompletionSource();
                posted = s_posted.Task;
            }
            // Unlike Monitor.Wait, a task wait tells the thread pool that this thread (a pool thread under a test
            // runner) is blocked, so the pool adds a worker and background work does not starve while the loop idles.
            posted.Wait((int)wait);
        }
    }

    sealed class MainContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => MainQueue.Post(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }
}
