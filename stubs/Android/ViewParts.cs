// Stands in for Mono.Android's Android.Views.Animations, Android.Views.InputMethods (the soft keyboard), Android.Util, Android.Text, Android.Animation.
using System;
using Android.Content;
using Android.OS;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
        }
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public bool HasStarted { get; private set; }

        public void Start() => HasStarted = true;

        public void Cancel() { }
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ShowFlags
    {
        Implicit = 1
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0
    }

    // The soft keyboard, shown for one view at a time.
    public class InputMethodManager : Java.Lang.Object
    {
        internal static readonly InputMethodManager Shared = new InputMethodManager();
        View m_served;

        public bool IsAcceptingText => m_served != null;

        public bool IsActive(View view) => m_served == view;

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (view?.IsAttachedToWindow != true)
                return false;
            m_served = view;
            return true;
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            if (m_served == null || windowToken == null || m_served.WindowToken != windowToken)
                return false;
            m_served = null;
            return true;
        }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceURI, string name);
    }

    public enum ComplexUnitType
    {
        Dip = 1,
        Sp = 2
    }
}

namespace Android.Text
{
    public interface IEditable : Java.Lang.ICharSequence
    {
    }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public class TextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Animation
{
    public class LayoutTransition : Java.Lang.Object
    {
    }

    public abstract class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener
        {
        }
    }
}
