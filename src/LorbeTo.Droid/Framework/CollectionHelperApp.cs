using System;
using System.Collections;
using System.Threading;
using System.Threading.Tasks;

public static class CollectionHelperApp
{
    extension(CollectionHelper)
    {
        public static int Count(IEnumerable items)
        {
            if (items == null)
                return 0;
            if (items is ICollection collection)
                return collection.Count;
            int count = 0;
            foreach (object item in items)
                count++;
            return count;
        }

        public static WeakReference ToWeakReference(object target)
        {
            return new WeakReference(target);
        }

        public static IDisposable Subscribe<TMessage>(Messenger messenger, Action<object, TMessage> handler, bool weak)
        {
            return messenger.Subscribe(handler);
        }

        public static void Show(ErrorType presenter, string message, ErrorSeverity severity, ErrorCategory category, object argument)
        {
            presenter.Show(message, severity);
        }

        public static void Report(ErrorType presenter, string message, ErrorSeverity severity, ErrorCategory category, object argument)
        {
            presenter.Show(message, severity);
        }

        public static void Restore(ServiceProvider provider, IWebViewHandle viewModel, bool animated, object parameter)
        {
            PageNavigator.Navigate(viewModel, parameter);
        }

        public static string Format(Exception exception, bool includeStackTrace)
        {
            return includeStackTrace ? exception.ToString() : exception.GetType().FullName + ": " + exception.Message;
        }

        public static Task ContinueWith<T>(Task<T> task, Action<Task<T>> continuation, CancellationToken token)
        {
            return task.ContinueWith(continuation, token, TaskContinuationOptions.None, TaskScheduler.Default);
        }
    }
}
