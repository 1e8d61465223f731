using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using System.Xml.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

public static class ResourceValues
{
    public const string AutoNs = "http://schemas.android.com/apk/res-auto";
    private static Dictionary<int, string> _values;

    // Resources/values/*.xml: <color name="error">#E53935</color> is Resource.Color.error.
    public static string Get(int id)
    {
        if (_values == null)
        {
            var values = new Dictionary<int, string>();
            string dir = Path.Combine(Path.GetDirectoryName(typeof(ResourceValues).Assembly.Location), "Resources", "values");
            foreach (string file in Directory.GetFiles(dir, "*.xml"))
            {
                foreach (XElement e in XDocument.Load(file).Root.Elements())
                    values[Find(e.Name.LocalName, (string)e.Attribute("name"))] = e.Value;
            }
            _values = values;
        }
        return _values.TryGetValue(id, out string value) ? value : null;
    }

    public static int Find(string kind, string name)
    {
        Type type = typeof(Resource).GetNestedType(char.ToUpperInvariant(kind[0]) + kind.Substring(1));
        FieldInfo field = type?.GetField(name);
        return field == null ? 0 : (int)field.GetValue(null);
    }
}

// What setting an attached member (ResourceIds, ItemsSource) does to its view.
public static class AttachedMemberChanges
{
    private static readonly Dictionary<string, Action<object, object>> Handlers = new Dictionary<string, Action<object, object>>
    {
        ["ItemsSource"] = (target, value) => SetItemsSource(target as RecyclerView, value as IEnumerable),
        ["IsBusy"] = (target, value) => SetBusy(target as FrameLayout, As<bool>(value)),
        ["Min"] = SetRange,
        ["Max"] = SetRange,
        ["Step"] = SetRange,
        ["Position"] = (target, value) => (target as RecyclerView)?.ScrollToPosition(As<int>(value)),
        ["CenterPosition"] = (target, value) => (target as RecyclerView)?.SmoothScrollToPosition(As<int>(value)),
        ["IsSupportAnimation"] = (target, value) => (target as RecyclerView)?.SetItemAnimator(As<bool>(value) ? new DefaultItemAnimator() : null),
        ["LoadMore"] = Listen,
        ["ScrollToTop"] = Listen,
        ["Menu"] = (target, value) => SetMenu(target as RecyclerView),
    };

    // A menu row runs its action's command with the action's parameter.
    private static readonly ICommand RunMenuAction = new ActionCommand(item => ((MenuAction)item).Command?.Execute(((MenuAction)item).Parameter));

    public static void Set(object target, string name, object value)
    {
        Dispatcher.Current().SetValue(target, name, value);
        if (Handlers.TryGetValue(name, out Action<object, object> handler))
            handler(target, value);
    }

    private static T As<T>(object value)
    {
        return (T)SvgViewExtensions.Convert(null, typeof(T), value);
    }

    private static T Get<T>(object target, string name)
    {
        Dispatcher.Current().TryGetValue(target, name, out object value);
        return As<T>(value);
    }

    private static void SetItemsSource(RecyclerView recyclerView, IEnumerable items)
    {
        if (recyclerView == null)
            return;
        if (!(recyclerView.GetAdapter() is RecyclerBaseAdapter))
            new HeaderFooterAdapter().Attach(recyclerView);
        var adapter = (RecyclerBaseAdapter)recyclerView.GetAdapter();
        if (adapter.ItemsSource != items)
            adapter.ItemsSource = items;
    }

    // Menu (bound to the selected item, so it follows it): the menu MenuTemplateManager.ItemsTemplate builds from the list's data context.
    private static void SetMenu(RecyclerView list)
    {
        if (list == null)
            return;
        Dispatcher.Current().SetValue(list, "ItemClick", RunMenuAction);
        SetItemsSource(list, LorbeTo.Droid.MenuTemplateManager.ItemsTemplate.Build(BindingHelpers.GetDataContext(list), list));
    }

    private static void SetBusy(FrameLayout frame, bool busy)
    {
        if (frame == null)
            return;
        View row = Dispatcher.Current().GetOrAdd<FrameLayout, View>(frame, "BusyRow", (f, state) => LayoutInflater.From(f.Context).Inflate(Resource.Layout.list_busy_row, null), null);
        var loader = row.FindViewById<ImageView>(Resource.Id.loader_image);
        frame.RemoveView(row);
        loader.ClearAnimation();
        if (!busy)
            return;
        frame.AddView(row);
        loader.StartAnimation(AnimationUtils.LoadAnimation(frame.Context, Resource.Anim.circle_rotation));
    }

    private static void SetRange(object target, object value)
    {
        if (!(target is SeekBar bar))
            return;
        float step = Get<float>(bar, "Step");
        bar.Max = (int)((Get<float>(bar, "Max") - Get<float>(bar, "Min")) / (step > 0 ? step : 1));
    }

    private static void Listen(object target, object value)
    {
        if (target is RecyclerView recyclerView)
            Dispatcher.Current().GetOrAdd<RecyclerView, ScrollListener>(recyclerView, "ScrollListener", (view, state) => new ScrollListener(view), null);
    }

    // Scrolling to the first row runs ScrollToTop, to the last row LoadMore.
    private sealed class ScrollListener : RecyclerView.OnScrollListener
    {
        public ScrollListener(RecyclerView recyclerView)
        {
            recyclerView.AddOnScrollListener(this);
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            int first = recyclerView.GetLayoutManager()?.FirstVisiblePosition ?? 0;
            string name = first == 0 ? "ScrollToTop" : first >= (recyclerView.GetAdapter()?.ItemCount ?? 0) - 1 ? "LoadMore" : null;
            var command = name == null ? null : Get<ICommand>(recyclerView, name);
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
