using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

public interface IBindable
{
    object DataContext { get; set; }
}

public interface IViewBindable
{
    Android.Views.View ContentView { get; }
}

public interface IDataBindable<T>
{
    T GetVideoData();

    void SetVideoData(T value);
}

public abstract class NotifyBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

public class IBinding<TTarget, TValue>
{
    private static readonly Dictionary<string, IBinding<TTarget, TValue>> Members = new Dictionary<string, IBinding<TTarget, TValue>>();

    public IBinding(string name)
    {
        Name = name;
        lock (Members)
            Members[name] = this;
    }

    public string Name { get; }

    public static IBinding<TTarget, TValue> Get(string name)
    {
        lock (Members)
            return Members.TryGetValue(name, out var member) ? member : new IBinding<TTarget, TValue>(name);
    }
}

public static class AttachedMembers
{
    public abstract class View
    {
        protected View()
        {
        }
    }

    public abstract class ViewGroup : View
    {
        protected ViewGroup()
        {
        }
    }

    public static class ViewGroupMembers
    {
        public static readonly IBinding<Android.Views.ViewGroup, IEnumerable> ItemsSource = new IBinding<Android.Views.ViewGroup, IEnumerable>("ItemsSource");
    }

    public static class ObjectMembers
    {
        public static readonly IBinding<object, HashableBase> ItemIdMapper = new IBinding<object, HashableBase>("ItemIdMapper");
    }
}

public static class BindingTargets
{
    public static class e
    {
        public static readonly IBinding<object, object> x = new IBinding<object, object>("Parent");
    }
}

public sealed class AttachedValueProvider
{
    private readonly ConditionalWeakTable<object, Dictionary<string, object>> _values = new ConditionalWeakTable<object, Dictionary<string, object>>();

    public TValue GetOrAdd<TItem, TValue>(TItem item, string key, Func<TItem, object, TValue> factory, object state)
    {
        Dictionary<string, object> values = _values.GetOrCreateValue(item);
        lock (values)
        {
            if (!values.TryGetValue(key, out object value))
            {
                value = factory(item, state);
                values[key] = value;
            }
            return (TValue)value;
        }
    }

    public bool TryGetValue<TValue>(object item, string key, out TValue value)
    {
        value = default(TValue);
        if (!_values.TryGetValue(item, out var values))
            return false;
        lock (values)
        {
            if (!values.TryGetValue(key, out object stored))
                return false;
            value = (TValue)stored;
            return true;
        }
    }

    public void SetValue(object item, string key, object value)
    {
        Dictionary<string, object> values = _values.GetOrCreateValue(item);
        lock (values)
            values[key] = value;
    }

    public DisplaySettings GetSettings()
    {
        return DisplaySettings.Instance;
    }
}

public enum OrientationMode
{
    Portrait,
    Landscape
}

public sealed class DisplaySettings
{
    public static readonly DisplaySettings Instance = new DisplaySettings();

    public OrientationMode Orientation { get; set; }

    public OrientationMode GetOrientation()
    {
        return Orientation;
    }
}

public static class EnumValue<TEnum> where TEnum : struct, Enum
{
    public static bool AreEqual(TEnum first, TEnum second)
    {
        return EqualityComparer<TEnum>.Default.Equals(first, second);
    }
}

public sealed class ResourceResolver
{
    private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

    public void AddObject(string name, object value)
    {
        lock (_objects)
            _objects[name] = value;
    }

    public object GetObject(string name)
    {
        lock (_objects)
            return _objects.TryGetValue(name, out object value) ? value : null;
    }
}

public static class BindingSettings
{
    private static readonly ResourceResolver Resources = new ResourceResolver();

    public static bool CompiledAccessors { get; private set; }

    public static bool CompiledDelegates { get; private set; }

    public static void SetCompiledAccessors(bool value)
    {
        CompiledAccessors = value;
    }

    public static void SetCompiledDelegates(bool value)
    {
        CompiledDelegates = value;
    }

    public static ResourceResolver GetResourceResolver()
    {
        return Resources;
    }
}

public interface IValueConverter
{
    object Convert(object value, Type targetType, object parameter);
}

public sealed class BoolToVisibilityConverter : IValueConverter
{
    public static readonly BoolToVisibilityConverter Instance = new BoolToVisibilityConverter();

    public object Convert(object value, Type targetType, object parameter)
    {
        return value is bool b && b ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
    }
}

public sealed class NullToVisibilityConverter : IValueConverter
{
    public static readonly NullToVisibilityConverter Instance = new NullToVisibilityConverter();

    public object Convert(object value, Type targetType, object parameter)
    {
        return value != null ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
    }
}

public sealed class Binding
{
    private readonly object _target;
    private readonly string _targetMember;
    private readonly string[] _path;
    private readonly List<INotifyPropertyChanged> _observed = new List<INotifyPropertyChanged>();

    public Binding(object target, string targetMember, string sourcePath)
    {
        _target = target;
        _targetMember = targetMember;
        _path = sourcePath.Split('.');
    }

    public void Update()
    {
        if (!ContextHelpers.IsValidView(_target))
            return;
        foreach (INotifyPropertyChanged observed in _observed)
            observed.PropertyChanged -= OnSourceChanged;
        _observed.Clear();
        object value;
        int start = 0;
        if (_path[0].StartsWith("$"))
        {
            value = BindingSettings.GetResourceResolver().GetObject(_path[0].Substring(1));
            start = 1;
        }
        else
        {
            value = BindingHelpers.GetDataContext(_target);
        }
        for (int i = start; i < _path.Length && value != null; i++)
        {
            if (value is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += OnSourceChanged;
                _observed.Add(notifying);
            }
            Func<object, object> getter = ReflectionRegistry.GetGetter(value.GetType(), _path[i]);
            if (getter == null)
                throw new InvalidOperationException("No registered getter for " + value.GetType().Name + "." + _path[i] + ".");
            value = getter(value);
        }
        Action<object, object> setter = ReflectionRegistry.GetSetter(_target.GetType(), _targetMember);
        if (setter == null)
            throw new InvalidOperationException("No registered setter for " + _target.GetType().Name + "." + _targetMember + ".");
        setter(_target, value);
    }

    private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
    {
        Update();
    }
}

public static class BindingBuilder
{
    public static IList<Binding> CreateBindingsFromString(object target, string expression, object[] sources, object state)
    {
        var bindings = new List<Binding>();
        foreach (string entry in expression.Split(';'))
        {
            string[] parts = entry.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
                continue;
            var binding = new Binding(target, parts[0], parts[1].Trim());
            BindingHelpers.AddBinding(target, binding);
            binding.Update();
            bindings.Add(binding);
        }
        return bindings;
    }
}

public static class Logger
{
    public static IList<Binding> SetBindings<TTarget>(TTarget target, string expression, object[] sources, object state)
    {
        return BindingBuilder.CreateBindingsFromString(target, expression, sources, state);
    }
}

public static class BindingHelpers
{
    private const string DataContextKey = "DataContext";
    private const string BindingsKey = "Bindings";

    public static void AddConverter(ResourceResolver resources, IValueConverter converter, Type type, bool rewrite)
    {
        string name = type.Name.EndsWith("Converter") ? type.Name.Substring(0, type.Name.Length - "Converter".Length) : type.Name;
        resources.AddObject(name, converter);
    }

    public static object GetDataContext(object target)
    {
        if (target is IBindable bindable)
            return bindable.DataContext;
        for (object item = target; item != null; item = (item as Android.Views.View)?.Parent)
        {
            if (Dispatcher.Current().TryGetValue(item, DataContextKey, out object context))
                return context;
        }
        return null;
    }

    public static void AddBindingsFromView(Android.Views.View view, object dataContext)
    {
        Dispatcher.Current().SetValue(view, DataContextKey, dataContext);
        UpdateBindings(view);
    }

    public static object e<TView>(TView view)
    {
        return GetDataContext(view);
    }

    public static void SetValue<TTarget, TValue>(TTarget target, IBinding<TTarget, TValue> member, TValue value)
    {
        Dispatcher.Current().SetValue(target, member.Name, value);
    }

    public static TValue GetValue<TTarget, TValue>(TTarget target, IBinding<TTarget, TValue> member)
    {
        TryGetValue(target, member, out TValue value);
        return value;
    }

    public static bool TryGetValue<TTarget, TValue>(TTarget target, IBinding<TTarget, TValue> member, out TValue value)
    {
        return Dispatcher.Current().TryGetValue(target, member.Name, out value);
    }

    internal static void AddBinding(object target, Binding binding)
    {
        Dispatcher.Current().GetOrAdd<object, List<Binding>>(target, BindingsKey, (item, state) => new List<Binding>(), null).Add(binding);
    }

    private static void UpdateBindings(Android.Views.View view)
    {
        if (Dispatcher.Current().TryGetValue(view, BindingsKey, out List<Binding> bindings))
        {
            foreach (Binding binding in bindings.ToArray())
                binding.Update();
        }
        if (view is Android.Views.ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
                UpdateBindings(group.GetChildAt(i));
        }
    }
}

public sealed class BindingServices
{
    private static readonly BindingServices Instance = new BindingServices();

    public static BindingServices Current()
    {
        return Instance;
    }

    public object FindParent(Android.Views.View view, string typeName, uint depth)
    {
        object parent = view?.Parent;
        while (parent != null)
        {
            if (parent.GetType().Name == typeName)
                return parent;
            parent = (parent as Android.Views.View)?.Parent;
        }
        return null;
    }

    public IFormatProvider Invoke()
    {
        return System.Globalization.CultureInfo.CurrentCulture;
    }
}
