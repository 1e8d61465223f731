// Stands in for Mono.Android's Android.Media: the media player.

namespace Android.Media;

public class MediaPlayer : Java.Lang.Object
{
    public bool Looping { get; set; }
    public bool IsPlaying { get; private set; }
    public bool IsReleased { get; private set; }

    public void Start() => IsPlaying = !IsReleased;

    public void Release()
    {
        IsPlaying = false;
        IsReleased = true;
    }

    public interface IOnPreparedListener
    {
        void OnPrepared(MediaPlayer mp);
    }
}
