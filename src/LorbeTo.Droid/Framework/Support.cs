using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

public interface HashableBase
{
    long ComputeStableHash(object source);
}

public interface HashableValue
{
    long eps();
}

public sealed class ObjectIdMapper : HashableBase
{
    public long ComputeStableHash(object source)
    {
        return StableHashResolver.Instance.ComputeStableHash(source);
    }
}

public interface IBindableCommand : ICommand
{
}

public class ObservableList<T> : ObservableCollection<T>
{
}

public interface IImageViewModel
{
    string ImageSource { get; }
}

public interface IEthereumAddressViewModel : IImageViewModel
{
    string Address { get; }

    string ResolvedAddress { get; }
}

public interface IFixedNumber
{
    object FormatMetadata { get; }
}

public interface IBackupItemViewModel
{
    string ExportedPrivateKey { get; }
}

public interface ISdkPrivateKeyHolder
{
}

public interface IValidatableText
{
    bool IsEmpty();
}

public interface IVideoViewModel
{
    string LoadedUrl { get; }
}

public enum NotificationActionMode
{
    Info,
    Update
}

public enum PasswordStrength
{
    Invalid,
    Strong
}

public enum NetworkType
{
    MainNet
}

public sealed class MemberExpressionInfo
{
}

public sealed class DecodeResult
{
    public DecodeResult(string text)
    {
        Text = text;
    }

    public string Text { get; }
}

public static class NetworkTypeExtensions
{
    public static string GetDisplayName(this NetworkType type)
    {
        return type == NetworkType.MainNet ? "Mainnet" : "Testnet";
    }

    public static bool IsEns(this string address)
    {
        return address != null && address.EndsWith(".eth", StringComparison.OrdinalIgnoreCase);
    }
}

public static class TaskRunner
{
    private static readonly ConditionalWeakTable<Exception, StrongBox<string>> Marks = new ConditionalWeakTable<Exception, StrongBox<string>>();

    public static void Run(IWebViewHandle viewModel, Action action, object state, object options)
    {
        x(viewModel, () =>
        {
            action();
            return Task.CompletedTask;
        }, state, options);
    }

    public static void x(IWebViewHandle viewModel, Func<Task> action, object state, object options)
    {
        Task task;
        try
        {
            task = action();
        }
        catch (Exception e)
        {
            task = Task.FromException(e);
        }
        task.ContinueWith(t =>
        {
            Exception e = t.Exception.GetBaseException();
            if (!(e is OperationCanceledException))
                CollectionHelper.Report(Dispatcher.Create<ErrorType>(null), e.Message, ErrorSeverity.Error, ErrorCategory.General, state);
        }, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously);
    }

    public static bool MarkHandled(Exception exception, string marker)
    {
        lock (Marks)
        {
            if (Marks.TryGetValue(exception, out var box) && box.Value == marker)
                return true;
            Marks.AddOrUpdate(exception, new StrongBox<string>(marker));
            return false;
        }
    }

    public static Task<bool> ConfirmAsync(IDialogService dialogs, string title, string message, string okText, string cancelText)
    {
        return dialogs.ConfirmAsync(title, message, okText, cancelText);
    }

    public static string FormatFull(IFixedNumber value)
    {
        return value.ToString();
    }

    public static string FormatName(ISdkPrivateKeyHolder holder)
    {
        return holder.ToString();
    }
}

public interface IErrorTracker
{
}

public sealed class OfflineException : Exception
{
    public OfflineException(string message) : base(message)
    {
    }
}

public sealed class HandledException : Exception
{
    public HandledException(string message, Exception inner) : base(message, inner)
    {
    }
}

public static class ExceptionFilter
{
    private static Func<Exception, bool> _isIgnored = exception => false;

    public static Func<Exception, bool> GetIsIgnored()
    {
        return _isIgnored;
    }

    public static void SetIsIgnored(Func<Exception, bool> filter)
    {
        _isIgnored = filter;
    }
}

public static class DebugLog
{
    public static bool Enabled { get; set; }

    public static readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();

    public static bool IsEnabled()
    {
        return Enabled;
    }

    public static void Write(string text)
    {
        lock (Lines)
            Lines.Add(text);
    }
}
