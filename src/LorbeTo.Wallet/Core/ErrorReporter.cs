using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static partial class ErrorReporter
{
    /// <summary>
    /// Keys of Exception.Data under which a failed call keeps its request and response.
    /// </summary>
    public const string RequestDataKey = "RequestData";
    public const string ResponseDataKey = "ResponseData";

    public static string Format(string format, object[] args)
    {
        return string.Format(CultureInfo.CurrentCulture, format, args);
    }

    public static T GetService<T>(IServiceProvider provider)
    {
        return (T)provider.GetService(typeof(T));
    }

    public static object GetRequestData(Exception exception)
    {
        return exception.Data[RequestDataKey];
    }

    public static object GetResponseData(Exception exception)
    {
        return exception.Data[ResponseDataKey];
    }

    /// <summary>
    /// "m/44'/60'/0'/0/0" to its indices, hardened (') ones with bit 0x80000000 set; hardenAll
    /// hardens every index (Ed25519 derives hardened only).
    /// </summary>
    public static uint[] ParsePath(string path, bool hardenAll)
    {
        return path.Split('/').Skip(1).Select(part =>
        {
            bool hardened = hardenAll || part.EndsWith("'", StringComparison.Ordinal);
            uint index = uint.Parse(part.TrimEnd('\''));
            if (index >= 0x80000000u)
            {
                throw new FormatException(path);
            }

            return hardened ? index | 0x80000000u : index;
        }).ToArray();
    }

    public static void DisposeAll<T>(IEnumerable<T> items) where T : IDisposable
    {
        foreach (T item in items)
        {
            item?.Dispose();
        }
    }

    /// <summary>
    /// The exception itself or the first of its inner exceptions (depth first) that is a T.
    /// </summary>
    public static T FindInner<T>(Exception exception) where T : Exception
    {
        if (exception == null || exception is T)
        {
            return (T)exception;
        }

        var aggregate = exception as AggregateException;
        IEnumerable<Exception> inner = aggregate != null ? aggregate.InnerExceptions : new[] { exception.InnerException };
        return inner.Select(FindInner<T>).FirstOrDefault(found => found != null);
    }
}

public static partial class CollectionHelper
{
    public static bool IsNullOrEmpty<T>(IEnumerable<T> items)
    {
        return items == null || !items.Any();
    }
}
