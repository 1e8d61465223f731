// Stands in for the Xamarin.Android support libraries (Android.Support.V4, V7 and Design): drawer, list with adapter, toolbar, alert dialog, layouts.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id).ToArgb();
    }
}

namespace Android.Support.V4.Widget
{
    using View = Android.Views.View;

    public class DrawerLayout : ViewGroup
    {
        readonly List<IDrawerListener> m_listeners = new List<IDrawerListener>();
        readonly HashSet<View> m_open = new HashSet<View>();

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void AddDrawerListener(IDrawerListener listener) => m_listeners.Add(listener);
        public void SetScrimColor(int color) { }
        public bool IsDrawerOpen(View drawer) => m_open.Contains(drawer);
        public void OpenDrawer(View drawerView, bool animate) => Move(drawerView, true);
        public void CloseDrawer(View drawerView, bool animate) => Move(drawerView, false);

        public void CloseDrawers()
        {
            foreach (var drawer in m_open.ToArray())
                Move(drawer, false);
        }

        void Move(View drawer, bool open)
        {
            if (m_open.Contains(drawer) == open)
                return;
            if (open)
                m_open.Add(drawer);
            else
                m_open.Remove(drawer);
            foreach (var l in m_listeners.ToArray())
            {
                l.OnDrawerSlide(drawer, open ? 1f : 0f);
                if (open)
                    l.OnDrawerOpened(drawer);
                else
                    l.OnDrawerClosed(drawer);
            }
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Space : View
    {
        public Space(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public static class TextViewCompat
    {
        public static void SetAutoSizeTextTypeUniformWithConfiguration(TextView textView, int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit)
        {
        }
    }
}

namespace Android.Support.V4.View
{
    public class ViewPager : ViewGroup
    {
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int PageMargin { get; set; }
    }
}

namespace Android.Support.Design.Widget
{
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void Show() => Visibility = ViewStates.Visible;
        public void Hide() => Visibility = ViewStates.Gone;
    }

    public class TabLayout : FrameLayout
    {
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager, bool autoRefresh) { }
    }
}

namespace Android.Support.V7.App
{
    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }

            protected override Android.App.AlertDialog NewDialog(Context context) => new AlertDialog(context);

            public new AlertDialog Create() => (AlertDialog)base.Create();
        }
    }
}

namespace Android.Support.V7.View.Menu
{
    public class ActionMenuItemView : Android.Support.V7.Widget.AppCompatTextView
    {
        public ActionMenuItemView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ListMenuItemView : LinearLayout
    {
        public ListMenuItemView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
