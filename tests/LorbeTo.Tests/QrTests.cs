using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using SelnerexMobile.JavaSupport;
using Xunit;

public class ScanActivity : Activity
{
}

static class MediaApp
{
    public static Activity Shell()
    {
        Application.Start<LorbeTo.Droid.WalletApplication>();
        Application.Launch(new Intent(Intent.ActionMain));
        for (int i = 0; i < 100 && !(Application.Activities.LastOrDefault(a => !a.IsFinishing) is SettingsActivity { DataContext: MainViewModel }); i++)
            Application.RunMainLoop(TimeSpan.FromMilliseconds(100));
        return Application.Activities.Last(a => !a.IsFinishing);
    }

    public static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++)
            Application.RunMainLoop(TimeSpan.FromMilliseconds(50));
    }
}

public class QrTests
{
    // The code of "qr:" + text, 168 px, centred in a white square of 240 px.
    static int[] Code(string text)
    {
        var qr = QrCodeGenerator.Instance.CreateQrCode("qr:" + text, 168, 168);
        var px = Enumerable.Repeat(-1, 240 * 240).ToArray();
        for (int y = 0; y < 168; y++)
            for (int x = 0; x < 168; x++)
                px[(y + 36) * 240 + x + 36] = qr.GetPixel(x, y);
        return px;
    }

    static byte[] Frame(int[] px) => px.Select(p => (byte)p).ToArray();

    static Android.Net.Uri Bmp(int[] px)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
        using (var o = new BinaryWriter(File.Create(path)))
        {
            o.Write((short)0x4D42); o.Write(54 + px.Length * 3); o.Write(0); o.Write(54); o.Write(40); o.Write(240); o.Write(240);
            o.Write((short)1); o.Write((short)24); o.Write(new byte[24]);
            for (int y = 239; y >= 0; y--)
                for (int x = 0; x < 240; x++)
                    o.Write(new[] { (byte)px[y * 240 + x], (byte)(px[y * 240 + x] >> 8), (byte)(px[y * 240 + x] >> 16) });
        }
        return Android.Net.Uri.Parse("file://" + path);
    }

    static (Activity, CameraViewEx, TextView, PhotoScanner) Screen(Func<DecodeResult, DecodeResult> selector, TaskCompletionSource<DecodeResult> source)
    {
        MediaApp.Shell();
        Application.Launch(new Intent(Application.Context, typeof(ScanActivity)));
        Application.RunPending();
        var activity = Application.Activities.Last();
        var camera = new CameraViewEx(activity, null);
        var info = new TextView(activity);
        var scanner = new PhotoScanner(camera, info, activity);
        PhotoScanner.SetResultSelector(selector);
        PhotoScanner.SetResultSource(source);
        Application.RunPending();
        return (activity, camera, info, scanner);
    }

    static void Age(PhotoScanner scanner, int ms) =>
        typeof(PhotoScanner).GetField("_lastCheck", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scanner, DateTime.UtcNow.AddMilliseconds(-ms));

    [Fact]
    public void CameraFrameWithCodeCompletesScanAndFinishes()
    {
        var source = new TaskCompletionSource<DecodeResult>();
        var (activity, camera, _, scanner) = Screen(r => new DecodeResult("got " + r.Text), source);
        Assert.True(camera.IsPreviewing());
        Assert.False(ImagePicker.CanRefresh);

        Age(scanner, 200);
        camera.DeliverFrame(Frame(Code("0xabc")), 240, 240, 90);

        Assert.Equal("got 0xabc", source.Task.Result.Text);
        Assert.True(activity.IsFinishing);
        Assert.False(camera.IsOpen);
        Assert.Null(PhotoScanner.GetResultSource());
        Assert.True(ImagePicker.CanRefresh);
    }

    [Fact]
    public void FramesAreThrottledAndOnlyActiveNonNullResultsFinish()
    {
        int tries = 0;
        var source = new TaskCompletionSource<DecodeResult>();
        var (activity, camera, _, scanner) = Screen(r => ++tries < 3 ? null : r, source);
        byte[] frame = Frame(Code("x1"));

        Age(scanner, 0);
        camera.DeliverFrame(frame, 240, 240, 0);
        Assert.Equal(0, tries);
        Age(scanner, 150);
        camera.DeliverFrame(frame, 240, 240, 0);
        Assert.Equal(1, tries);
        Age(scanner, 400);
        camera.DeliverFrame(frame, 240, 240, 0);
        Assert.Equal(1, tries);
        Age(scanner, 1000);
        camera.DeliverFrame(frame, 240, 240, 0);
        Assert.Equal(2, tries);

        scanner.SetActive(false);
        Age(scanner, 1000);
        camera.DeliverFrame(frame, 240, 240, 0);
        Assert.Equal(3, tries);
        Assert.True(camera.IsOpen);
        Assert.False(activity.IsFinishing || source.Task.IsCompleted);

        activity.Finish();
        Assert.Equal("x1", source.Task.Result.Text);
        Assert.False(PhotoScanner.HasReader());
    }

    [Fact]
    public void PickedImageIsDecoded()
    {
        var source = new TaskCompletionSource<DecodeResult>();
        var (activity, _, info, _) = Screen(r => r, source);
        Assert.Equal(AppStrings.ScanUnavailable, info.Text);

        info.PerformClick();
        Assert.True(PhotoScanner.IsScanning());
        Application.RunPending();
        var pick = Application.ExternalIntents.Last();
        Assert.Equal((Intent.ActionPick, "image/*"), (pick.Action, pick.Type));

        activity.DeliverActivityResult(PhotoScanner.PickRequestCode, Result.Ok, new Intent().SetData(Bmp(Code("from image"))));
        Application.RunPending();
        Assert.False(PhotoScanner.IsScanning());
        MediaApp.RunUntil(() => activity.IsFinishing);
        Assert.Equal("from image", source.Task.Result.Text);
    }

    [Fact]
    public void PickWithoutCodeReportsNotFoundAndCancelEndsPicking()
    {
        var (activity, _, info, _) = Screen(r => r, new TaskCompletionSource<DecodeResult>());
        int shown = Toast.Shown.Count(t => t.Text == AppStrings.ScanUnavailableMessage);
        foreach (var uri in new[] { Bmp(Enumerable.Repeat(-1, 240 * 240).ToArray()), Android.Net.Uri.Parse("file:///no/such.png") })
        {
            activity.DeliverActivityResult(PhotoScanner.PickRequestCode, Result.Ok, new Intent().SetData(uri));
            MediaApp.RunUntil(() => Toast.Shown.Count(t => t.Text == AppStrings.ScanUnavailableMessage) > shown);
            Assert.Equal(++shown, Toast.Shown.Count(t => t.Text == AppStrings.ScanUnavailableMessage));
        }

        info.PerformClick();
        activity.DeliverActivityResult(PhotoScanner.PickRequestCode, Result.Canceled, null);
        Application.RunPending();
        Assert.False(PhotoScanner.IsScanning());
        activity.Finish();
        Application.RunPending();
    }

    [Fact]
    public void GeneratedCodeDropsPrefixHasNoMarginAndDecodes()
    {
        var bitmap = QrCodeGenerator.Instance.CreateQrCode("qr:hello", 210, 231);

        Assert.Equal((231, 210), (bitmap.Width, bitmap.Height));
        Assert.Equal(Android.Graphics.Color.Black.ToArgb(), bitmap.GetPixel(10, 0));
        Assert.Equal("hello", PhotoScanner.GetReader().Decode(bitmap).Text);
    }
}
