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
    }

    public abstract class ViewGroup : View
    {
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

    public OrientationMode GetOrientation()
    {
        return OrientationMode.Portrait;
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

    public static void SetCompiledAccessors(bool value)
    {
    }

    public static void SetCompiledDelegates(bool value)
    {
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
    private readonly IValueConverter _converter;
    private readonly List<INotifyPropertyChanged> _observed = new List<INotifyPropertyChanged>();
    private readonly List<object> _listened = new List<object>();
    private EventHandler _handler;
    private object _command;

    // "Member Path[, Converter=Name][, Mode=TwoWay]"; a two-way binding writes the target member back on its Changed event.
    public Binding(object target, string targetMember, string sourcePath)
    {
        _target = target;
        _targetMember = targetMember;
        string[] parts = sourcePath.Split(',');
        _path = parts[0].Trim().Split('.');
        foreach (string option in parts)
        {
            string[] pair = option.Split('=');
            if (pair[0].Trim() == "Converter")
                _converter = BindingSettings.GetResourceResolver().GetObject(pair[1].Trim()) as IValueConverter;
            else if (pair[0].Trim() == "Mode" && pair[1].Trim() == "TwoWay")
                BindingHelpers.Observe(target, targetMember + "Changed", this, (binding, sender, args) => ((Binding)binding).UpdateSource());
        }
    }

    public void Update()
    {
        if (!ContextHelpers.IsValidView(_target))
            return;
        foreach (INotifyPropertyChanged observed in _observed)
            observed.PropertyChanged -= OnSourceChanged;
        _observed.Clear();
        if (!TryResolve(_path.Length, out object value))
            return;
        if (_converter != null)
            value = _converter.Convert(value, null, null);
        Action<object, object> setter = ReflectionRegistry.GetSetter(_target.GetType(), _targetMember);
        ReflectionRegistry.Method add = ReflectionRegistry.GetMethod(_target.GetType(), "add_" + _targetMember);
        if (setter != null)
        {
            setter(_target, value);
        }
        else if (add != null)
        {
            if (_handler == null)
                add.Invoke(_target, new object[] { _handler = (sender, args) => (_command as System.Windows.Input.ICommand)?.Execute(null) });
            _command = value;
        }
        else
        {
            AttachedMemberChanges.Set(_target, _targetMember, value);
        }
    }

    // Walks the first count path members from the data context (or a $resource); false when there is no source yet.
    private bool TryResolve(int count, out object value)
    {
        int start = _path[0].StartsWith("$") ? 1 : 0;
        value = start == 1 ? BindingSettings.GetResourceResolver().GetObject(_path[0].Substring(1)) : BindingHelpers.GetDataContext(_target);
        if (value == null)
            return false;
        for (int i = start; i < count && value != null; i++)
        {
            Func<object, object> getter = ReflectionRegistry.GetGetter(value.GetType(), _path[i]);
            if (getter == null)
                throw new InvalidOperationException("No registered getter for " + value.GetType().Name + "." + _path[i] + ".");
            if (value is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += OnSourceChanged;
                _observed.Add(notifying);
            }
            else if (!_listened.Contains(value) && BindingHelpers.Observe(value, _path[i] + "Changed", this, (binding, sender, args) => ((Binding)binding).Update()))
            {
                _listened.Add(value);
            }
            value = getter(value);
        }
        return true;
    }

    private void UpdateSource()
    {
        Func<object, object> getter = ReflectionRegistry.GetGetter(_target.GetType(), _targetMember);
        if (getter != null && TryResolve(_path.Length - 1, out object source) && source != null)
            ReflectionRegistry.GetSetter(source.GetType(), _path[_path.Length - 1])?.Invoke(source, getter(_target));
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
            binding.Update();
            BindingHelpers.AddBinding(target, binding);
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
        AttachedMemberChanges.Set(target, member.Name, value);
    }

    // Subscribes weakly to the source's event through its registered add_ method and WeakEventListener delegate factory.
    public static bool Observe(object source, string eventName, object target, Action<object, object, object> handler)
    {
        ReflectionRegistry.Method add = ReflectionRegistry.GetMethod(source.GetType(), "add_" + eventName);
        Func<object, Delegate> factory = add == null ? null : ReflectionRegistry.GetDelegateFactory(typeof(WeakEventListener), "Raise", add.ParameterTypes[0]);
        if (factory != null)
            add.Invoke(source, new object[] { factory(new WeakEventListener(target, handler)) });
        return factory != null;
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
        if (Dispatcher.Current().TryGetValue(view, "Bind", out string bind) && bind != null)
        {
            Dispatcher.Current().SetValue(view, "Bind", null);
            BindingBuilder.CreateBindingsFromString(view, bind, null, null);
        }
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
