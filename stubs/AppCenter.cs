// Stands in for the App Center SDK (Microsoft.AppCenter, .Analytics, .Crashes): it keeps what it is sent where a caller can read it.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> s_services = new List<Type>();

        public static string AppSecret { get; private set; }

        public static bool IsStarted(Type service) => s_services.Contains(service);

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            s_services.AddRange(services);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorAttachmentLog
    {
        public string Text { get; private set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog { Text = text };
    }

    public static class Crashes
    {
        static readonly List<(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments)> s_errors = new();

        // The errors sent once Crashes is started, in order.
        public static IReadOnlyList<(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments)> TrackedErrors => s_errors.ToArray();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (AppCenter.IsStarted(typeof(Crashes)))
                s_errors.Add((exception, properties, attachments ?? Array.Empty<ErrorAttachmentLog>()));
        }
    }
}
