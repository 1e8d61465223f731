/*
 * Reports exceptions to App Center Crashes, after a filter step, and also writes them to a debug
 * log when that log is enabled. The constructor starts App Center with the Analytics and Crashes
 * services. TrackErrorWithProperty and TrackException both pass their exception on to TrackError.
 * TrackError asks ShouldReport whether to send the exception. When the exception carries request
 * or response data, that data is serialized to JSON and sent as one text attachment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

public class CrashReporter : IErrorTracker
{
    /// <summary>
    /// Marker string passed to MarkHandled both while filtering and when marking an exception that
    /// will be reported.
    /// </summary>
    private const string ReportedMarker = "w";

    public CrashReporter(string appSecret)
    {
        AppCenter.Start(appSecret, new Type[] { typeof(Analytics), typeof(Crashes) });
    }

    public void TrackErrorWithProperty(Exception exception, string key, string value)
    {
        // Wraps the single key/value pair in a new one-entry dictionary, so the properties can't
        // hold duplicate keys.
        TrackError(exception, new Dictionary<string, string>() { { key, value } });
    }

    public void TrackError(Exception exception, IDictionary<string, string> properties)
    {
        if (ShouldReport(exception))
        {
            object requestData = ErrorReporter.GetRequestData(exception);
            object responseData = ErrorReporter.GetResponseData(exception);
            // Starts as an empty array, so Crashes.TrackError gets an array even when there is
            // nothing to attach.
            ErrorAttachmentLog[] attachments = CompletedTask.EmptyArray<ErrorAttachmentLog>();
            if (requestData != null || responseData != null)
            {
                var builder = new StringBuilder();
                if (requestData != null)
                {
                    // Append adds no separator, so the response JSON follows the request JSON
                    // directly; with both present the text reads like "{...}{...}" plus a newline.
                    builder.Append(JsonSerializer.Serialize(requestData, JsonFormatting.None));
                }
                if (responseData != null)
                {
                    builder.AppendLine(JsonSerializer.Serialize(responseData, JsonFormatting.None));
                }
                // The attachment's file name is a new GUID in "N" format, which is 32 hex digits
                // with no hyphens.
                attachments = new ErrorAttachmentLog[]
                {
                    ErrorAttachmentLog.AttachmentWithText(builder.ToString(), Guid.NewGuid().ToString("N"))
                };
            }
            Crashes.TrackError(exception, properties, attachments);
        }
        // Runs whether or not ShouldReport allowed the exception to be reported.
        if (DebugLog.IsEnabled())
        {
            DebugLog.Write(CollectionHelper.Format(exception, true));
        }
    }

    public void TrackException(Exception exception)
    {
        // Passes null properties through to Crashes.TrackError.
        TrackError(exception, null);
    }

    private static bool ShouldReport(Exception exception)
    {
        // The checks run in order and stop at the first true one. MarkHandled is reached only if
        // the exception has no cancellation or offline inner exception and the ignore predicate
        // returns false. The HandledException check runs only after MarkHandled has been called.
        if (ErrorReporter.FindInner<OperationCanceledException>(exception) != null
            || ErrorReporter.FindInner<OfflineException>(exception) != null
            || ExceptionFilter.GetIsIgnored().Invoke(exception)
            || TaskRunner.MarkHandled(exception, ReportedMarker)
            || ErrorReporter.FindInner<HandledException>(exception) != null)
        {
            return false;
        }
        // Called again with the same marker just before the exception is reported.
        TaskRunner.MarkHandled(exception, ReportedMarker);
        return true;
    }
}
