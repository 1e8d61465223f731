/*
 * Declares named binding descriptors for Android views, grouped into abstract nested classes by
 * the view type they target. Each descriptor pairs a view type and a value type with a member name
 * string. BusyProperties targets FrameLayout. SeekBarProperties targets SeekBar with float values.
 * RecyclerViewProperties targets RecyclerView with commands, positions, a string and flags. Every
 * descriptor is a static readonly field. Each one is set once, either by a field initializer or by
 * a static constructor, before the class is first used.
 */
using Android.Support.V7.Widget;
using Android.Widget;

public static class ResourceIds
{
    public abstract class BusyProperties : AttachedMembers.View
    {
        public static readonly IBinding<FrameLayout, bool> IsBusyProperty;

        static BusyProperties()
        {
            // The string passed here is the descriptor's only name; each field gets its own name.
            IsBusyProperty = new IBinding<FrameLayout, bool>("IsBusy");
        }

        protected BusyProperties()
        {
        }
    }

    public abstract class SeekBarProperties : AttachedMembers.View
    {
        protected SeekBarProperties()
        {
        }

        /// <summary>
        /// Field initializers run in textual order, but these three don't depend on each other.
        /// </summary>
        public static readonly IBinding<SeekBar, float> MinProperty = new IBinding<SeekBar, float>("Min");
        public static readonly IBinding<SeekBar, float> MaxProperty = new IBinding<SeekBar, float>("Max");
        public static readonly IBinding<SeekBar, float> StepProperty = new IBinding<SeekBar, float>("Step");
    }

    public abstract class RecyclerViewProperties : AttachedMembers.ViewGroup
    {
        /// <summary>
        /// Readonly fields assigned only in the static constructor below.
        /// </summary>
        public static readonly IBinding<RecyclerView, bool> IsSupportAnimationProperty;
        public static readonly IBinding<RecyclerView, IBindableCommand> LoadMoreProperty;
        public static readonly IBinding<RecyclerView, int> PositionProperty;
        public static readonly IBinding<RecyclerView, int> CenterPositionProperty;
        public static readonly IBinding<RecyclerView, IBindableCommand> ScrollToTopProperty;
        public static readonly IBinding<RecyclerView, string> ItemBindProperty;

        /// <summary>
        /// Each assignment stands alone, so reordering them changes nothing.
        /// </summary>
        static RecyclerViewProperties()
        {
            LoadMoreProperty = new IBinding<RecyclerView, IBindableCommand>("LoadMore");
            ScrollToTopProperty = new IBinding<RecyclerView, IBindableCommand>("ScrollToTop");
            PositionProperty = new IBinding<RecyclerView, int>("Position");
            CenterPositionProperty = new IBinding<RecyclerView, int>("CenterPosition");
            ItemBindProperty = new IBinding<RecyclerView, string>("ItemBind");
            IsSupportAnimationProperty = new IBinding<RecyclerView, bool>("IsSupportAnimation");
        }

        /// <summary>
        /// A private constructor on an abstract class means only its nested types can derive from
        /// it; the other groups use protected constructors.
        /// </summary>
        private RecyclerViewProperties()
        {
        }
    }
}
