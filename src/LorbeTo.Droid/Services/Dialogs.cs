using System.Threading.Tasks;
using Android.App;
using Android.Widget;

public enum ErrorSeverity
{
    Default,
    Elevated,
    Error
}

public enum ErrorCategory
{
    Default,
    General
}

public class ErrorArgument
{
}

public class ErrorType
{
    public void Show(string message, ErrorSeverity severity)
    {
        ToastLength length = severity == ErrorSeverity.Default ? ToastLength.Short : ToastLength.Long;
        Android.App.Application.SynchronizationContext.Post(state => Toast.MakeText(Android.App.Application.Context, message, length).Show(), null);
    }
}

public class ErrorHandler
{
    public ErrorHandler(IAlertService alertService, ErrorType errorType)
    {
    }
}

public class MessagePresenter : IDialogHost
{
    public MessagePresenter(IViewModelProvider viewModelProvider)
    {
    }

    public async Task<bool> ShowAsync(string title, string message, string okText, string cancelText)
    {
        Activity activity = await SvgViewExtensions.GetCurrentActivityAsync().ConfigureAwait(false);
        var result = new TaskCompletionSource<bool>();
        Android.App.Application.SynchronizationContext.Post(state =>
        {
            var builder = new AlertDialog.Builder(activity);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetPositiveButton(okText, (sender, args) => result.TrySetResult(true));
            if (cancelText != null)
            {
                builder.SetNegativeButton(cancelText, (sender, args) => result.TrySetResult(false));
            }
            AlertDialog dialog = builder.Create();
            dialog.DismissEvent += (sender, args) => result.TrySetResult(false);
            dialog.Show();
        }, null);
        return await result.Task.ConfigureAwait(false);
    }
}

public class DialogService : IDialogService
{
    private readonly IDialogHost m_Host;

    public DialogService(IDialogHost host)
    {
        this.m_Host = host;
    }

    public Task<bool> ConfirmAsync(string title, string message, string okText, string cancelText)
    {
        return this.m_Host.ShowAsync(title, message, okText, cancelText ?? "Cancel");
    }
}

public class MessageBoxService : IAlertService
{
    public MessageBoxService(IDialogHost host)
    {
    }
}
