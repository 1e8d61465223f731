/*
 * Reads QR codes from camera preview frames or from an image picked through the info text, and
 * hands the result to callers through static fields. Callers set the result selector, the result
 * source and an optional reader before the scan screen runs. Each decoded text passes through the
 * selector. A non-null selected result on an active scanner releases the camera and finishes the
 * activity. OnCameraClosed then completes the result source, possibly with null, and clears the
 * static state for the next session.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using SelnerexMobile.JavaSupport;
using SelnerexMobile.JavaSupport.Interfaces;
using ZXing;

public class PhotoScanner : Java.Lang.Object, ICC
{
    /// <summary>
    /// Starts at construction, so the first frame is decoded no sooner than 150 ms later.
    /// </summary>
    private DateTime _lastCheck = DateTime.UtcNow;
    private readonly Activity _activity;
    private readonly CameraViewEx _cameraViewEx;
    /// <summary>
    /// Once non-null, preview scanning stops.
    /// </summary>
    private DecodeResult _result;
    /// <summary>
    /// True while a picked image is being decoded, which blocks preview decoding.
    /// </summary>
    private bool _isDecoding;
    private bool _lastDecoded;
    private bool _isActive;
    private const int CheckInterval = 150;
    private const int FocusInterval = 1000;
    public const int PickRequestCode = 1;
    private static BarcodeReader _reader;
    private static BarcodeReader _readerOneCode;
    private static bool _isPickingImage;
    private static TaskCompletionSource<DecodeResult> _task;
    private static Func<DecodeResult, DecodeResult> _transform;

    public PhotoScanner(CameraViewEx cameraViewEx, TextView info, Activity activity)
    {
        _activity = activity;
        _cameraViewEx = cameraViewEx;
        cameraViewEx.AddOwner(activity);
        cameraViewEx.AddCameraHandler(this);
        info.Text = AppStrings.ScanUnavailable;
        info.Click += InfoClick;
        SetActive(true);
    }

    public static bool HasReader()
    {
        // True only when a selector is set, since Decode calls it without a null check.
        return _transform != null;
    }

    public static bool IsScanning()
    {
        return _isPickingImage;
    }
    
    private static void SetIsPickingImage(bool value)
    {
        _isPickingImage = value;
    }

    public static BarcodeReader GetReader()
    {
        if (_reader != null)
            return _reader;

        // The default reader is created once and reused. It reads only QR codes, tries harder and
        // does not rotate.
        _readerOneCode ??= new BarcodeReader
        {
            Options =
            {
                PossibleFormats = new[] { BarcodeFormat.QR_CODE },
                TryHarder = true,
                PureBarcode = false
            },
            AutoRotate = false
        };
        return _readerOneCode;
    }
    
    public static void SetReader(BarcodeReader reader)
    {
        _reader = reader;
    }
    
    public static TaskCompletionSource<DecodeResult> GetResultSource()
    {
        return _task;
    }
    
    public static void SetResultSource(TaskCompletionSource<DecodeResult> task)
    {
        _task = task;
    }
    
    public static Func<DecodeResult, DecodeResult> GetResultSelector()
    {
        return _transform;
    }
    
    public static void SetResultSelector(Func<DecodeResult, DecodeResult> transform)
    {
        _transform = transform;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void SetActive(bool value)
    {
        _isActive = value;
    }

    private bool IsRunning()
    {
        return _result != null;
    }

    private bool CanScan()
    {
        if (!HasReader() || GetReader() == null || IsRunning() || _isDecoding)
            return false;

        var delta = (DateTime.UtcNow - _lastCheck).TotalMilliseconds;
        if (delta < CheckInterval)
            return false;
        // Frames are spaced at least 150 ms apart. After a decode whose selector returned null,
        // the wait is 1000 ms. For example, 500 ms after a failed frame scans, but 500 ms after
        // such a decode does not.
        return !_lastDecoded || delta >= FocusInterval;
    }

    public void OnPreviewFrame(byte[] data, int width, int height, int rotation)
    {
        try
        {
            if (!CanScan())
                return;
        
            _lastDecoded = false;
            
            _lastCheck = DateTime.UtcNow;
            // The whole frame is used as the luminance region, without horizontal flipping.
            Decode(new PlanarYUVLuminanceSource(data, width, height, 0, 0, width, height, false));
        }
        catch
        {
            // ignored
        }
    }

    public void OnCameraClosed()
    {
        // _result is null if nothing was accepted. Statics are cleared so the next scan starts
        // fresh.
        GetResultSource()?.TrySetResult(_result);
        SetResultSelector(null);
        SetResultSource(null);
        SetIsPickingImage(false);
        if (SvgViewExtensions.IsAlive(_cameraViewEx))
            _cameraViewEx.Release();    
    }

    public void OnCameraOpened()
    {
        if (!_cameraViewEx.IsPreviewing())
            _cameraViewEx.StartPreview();
    }

    public void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
    {
        if (requestCode != PickRequestCode)
            return;
        // The picking flag is cleared even when the picker was cancelled.
        SetIsPickingImage(false);
        if (resultCode != Android.App.Result.Ok)
            return;

        // Set before the background task starts, so preview frames stop decoding at once.
        _isDecoding = true;
        
        Task.Run(async () =>
        {
            try
            {
                await Task.Delay(0.2.Seconds()).ConfigureAwait(false);
                var selectedImageUri = data!.Data;
                using var imageStream = _activity.ContentResolver!.OpenInputStream(selectedImageUri!);
                var bmp = await Android.Graphics.BitmapFactory.DecodeStreamAsync(imageStream);
                imageStream.Close();
                // Large images are scaled down to fit within 1600 by 1600, with white as the fill
                // color.
                if (bmp.Width > 1600 || bmp.Height > 1600)
                    bmp = ImageScaler.ResizeBitmap(bmp, 1600, 1600, Android.Graphics.Color.White.ToArgb());
                var source = new BitmapLuminanceSource(bmp);
                bmp.Recycle();

                // Both a failed decode and any exception show the "not found" alert.
                if (!Decode(source))
                    AlertShowQrNotFoundFromImage();
            }
            catch
            {
                AlertShowQrNotFoundFromImage();
            }
            finally
            {
                _isDecoding = false;
            }

        });
    }

    private bool Decode(LuminanceSource source)
    {
        if (source == null)
            return false;
        try
        {
            var result = GetReader().Decode(source);
            
            if (result == null)
                return false;

            // A null from the selector leaves _result null, so scanning continues.
            _result = GetResultSelector()(new DecodeResult(result.Text));
            
            // Only an active scanner closes the camera and the activity.
            if (_result != null && IsActive())
            {
                _cameraViewEx.Release();
                _activity.Finish();
            }

            _lastDecoded = true;
            return true;
        }
        catch
        {
            // Reader exceptions count as "no code found".
            return false;
        }
    }

    private static void AlertShowQrNotFoundFromImage()
    {
        try
        {
            CollectionHelper.Report(
                Dispatcher.Create<ErrorType>(null, Array.Empty<ErrorArgument>()),
                AppStrings.ScanUnavailableMessage,
                ErrorSeverity.Error,
                ErrorCategory.General,
                null);
        }
        catch
        {
            // ignored
        }
    }

    private void InfoClick(object sender, EventArgs e)
    {
        try
        {
            // The flag is set before launching the picker and reset if the launch throws.
            SetIsPickingImage(true);

            var intent = new Intent(Intent.ActionPick);
            intent.SetType("image/*");
            _activity.StartActivityForResult(intent, PickRequestCode);
        }
        catch
        {
            SetIsPickingImage(false);
        }
    }
}
