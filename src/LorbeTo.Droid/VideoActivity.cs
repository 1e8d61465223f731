/*
 * Full-screen activity that plays the video from its IVideoViewModel in a loop. OnCreate attaches
 * the prepared listener and a custom media controller, loads the URL through TaskRunner, and shows
 * a progress overlay. Cancelling the overlay's token closes the activity. OnPrepared dismisses the
 * progress and starts looping playback. The nested controller finishes the activity on a Back key
 * release.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Runtime;
using Android.Media;
using LorbeTo.Droid;

[Register("c.VA")]
[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize,
    WindowSoftInputMode = SoftInput.StateAlwaysHidden | SoftInput.AdjustResize, 
    ResizeableActivity = false,
    ParentActivity = typeof(SettingsActivity))]
public class VideoActivity : ActivityHost, IDataBindable<IVideoViewModel>, IBindable,
    MediaPlayer.IOnPreparedListener
{
    private VideoView _videoView;
    /// <summary>
    /// The progress overlay. It is disposed once the media is prepared.
    /// </summary>
    private Subscription _loadingDialog;
    private IVideoViewModel _dataContext;

    public VideoActivity() : base(Resource.Layout.collectible_detail_video_page){}

    public IVideoViewModel GetVideoData()
    {
        return _dataContext;
    }

    public void SetVideoData(IVideoViewModel value)
    {
        _dataContext = value;
    }
    
    protected override bool IsFullscreen => true;
    
    public void OnPrepared(MediaPlayer mp)
    {
        ((IDisposable)_loadingDialog)?.Dispose();
        // Looping is set before Start, so playback restarts on its own at the end.
        mp.Looping = true;
        mp.Start();
    }

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        _videoView = FindViewById<VideoView>(Resource.Id.video_view);
        _videoView.SetOnPreparedListener(this);
        var mediaController = new VideoController(this, false);
        // Anchored to the VideoView's parent, so the controller is placed relative to that
        // container.
        mediaController.SetAnchorView((View) _videoView.Parent);
        _videoView.SetMediaController(mediaController);

        // LoadUri reads LoadedUrl when TaskRunner invokes it, not at this point.
        TaskRunner.Run((IWebViewHandle)GetVideoData(), LoadUri, null, null);

        var cts = new System.Threading.CancellationTokenSource();
        // Cancelling this token from the progress session runs CloseIfAlive.
        cts.Token.Register(CloseIfAlive);
        
        _loadingDialog = ((PageBase)GetVideoData()).ShowProgress(new VideoSession(AppStrings.Loading, cts));
    }

    private void LoadUri()
    {
        _videoView.SetVideoURI(Android.Net.Uri.Parse(GetVideoData().LoadedUrl));
    }

    private void CloseIfAlive()
    {
        // Does nothing if the activity is no longer alive or is already finishing, so a late
        // cancel cannot finish it twice.
        if (SvgViewExtensions.IsAlive(this) && !this.IsFinishing)
        {
            this.Finish();
        }
            
    }
    
    private sealed class VideoController : Android.Widget.MediaController
    {
        //To avoid GC
        private readonly object _hook;
        public VideoController(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
        
        public VideoController(Context context, bool useFastForward) : base(context, useFastForward)
        {
            // AddOnUnhandledKeyEventListener exists only from API 28, so older devices rely on
            // DispatchKeyEvent alone.
            if ((int)Build.VERSION.SdkInt >= 28)
            {
                _hook = new UnhandledKeyListener(this);
                AddOnUnhandledKeyEventListener((UnhandledKeyListener)_hook);
            }
        }

        public override bool DispatchKeyEvent(KeyEvent e)
        {      
            HandleKeyEvent(e);
            // Back is handled first, and the event still goes to base afterwards.
            return base.DispatchKeyEvent(e);
        }     
        
        private void HandleKeyEvent(KeyEvent e)
        {
            // Acts only on key up, so one Back press finishes the activity once.
            if (e.KeyCode == Keycode.Back && e.Action == KeyEventActions.Up)
            {
                ContextHelpers.GetActivity(Context)?.Finish();
            }
        }

        private sealed class UnhandledKeyListener : Java.Lang.Object, View.IOnUnhandledKeyEventListener
        {
            private readonly VideoController _parent;
            
            /// <summary>
            /// An instance built from a JNI handle leaves _parent null, and the ?. call below then
            /// does nothing.
            /// </summary>
            public UnhandledKeyListener(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
            {
            }

            public UnhandledKeyListener(VideoController parent)
            {
                _parent = parent;
            }

            public bool OnUnhandledKeyEvent(View v, KeyEvent e)
            {
                _parent?.HandleKeyEvent(e);
                // Returns true, so every unhandled key counts as consumed.
                return true;
            }
        }
    }
}
