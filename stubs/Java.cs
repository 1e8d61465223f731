// Stands in for Mono.Android's Java interop layer: Java.Lang, Java.IO and Android.Runtime.
using System;
using System.Threading;

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, IDisposable
    {
        static long s_next;
        IntPtr m_handle = (IntPtr)Interlocked.Increment(ref s_next);

        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
            if (handle != IntPtr.Zero)
                m_handle = handle;
        }

        public IntPtr Handle => m_handle;

        public void Dispose()
        {
            Dispose(true);
            m_handle = IntPtr.Zero;
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action m_action;

        public Runnable(Action action)
        {
            m_action = action;
        }

        public void Run() => m_action?.Invoke();
    }

    public interface ICharSequence
    {
        char CharAt(int index);
        int Length();
    }

    public class String : Object, ICharSequence
    {
        readonly string m_value;

        public String(string value)
        {
            m_value = value ?? "";
        }

        public char CharAt(int index) => m_value[index];
        public int Length() => m_value.Length;
        public override string ToString() => m_value;
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public class IllegalArgumentException : Exception
    {
        public IllegalArgumentException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Android.Runtime
{
    public interface IJavaObject
    {
        IntPtr Handle { get; }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        // Raised when work on the main thread throws; a handler that sets Handled keeps the exception from surfacing.
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(RaiseThrowableEventArgs args) => UnhandledExceptionRaiser?.Invoke(null, args);
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { }
    }
}
