using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

public interface IApplicationCore
{
    void Start(IDependencyContainer container);
}

public interface IModuleContext
{
}

public sealed class ModuleContext : IModuleContext
{
}

public abstract class ServiceProvider : IApplicationCore
{
    public static ServiceProvider Current { get; private set; }

    public abstract Type GetActivityType();

    public virtual void Start(IDependencyContainer container)
    {
        Current = this;
    }
}

public abstract class PlatformBootstrapperBase
{
    private IApplicationCore _core;
    private IDependencyContainer _container;

    protected PlatformBootstrapperBase(bool isDesignMode, IList<Assembly> assemblies)
    {
    }

    protected abstract IApplicationCore CreateBootstrapper();

    protected abstract IDependencyContainer CreateServiceProvider();

    protected virtual IList<Assembly> GetExtraAssemblies()
    {
        return CompletedTask.Empty<Assembly>();
    }

    protected virtual void OnStarted()
    {
        _core.Start(_container);
    }

    public void Start()
    {
        _container = CreateServiceProvider();
        Dispatcher.Container = _container;
        _core = CreateBootstrapper();
        OnStarted();
    }
}

public static class AndroidBindingModule
{
    private static readonly ManualResetEventSlim LoadDone = new ManualResetEventSlim(false);
    private static Func<PlatformBootstrapperBase> _factory;
    private static int _loadStarted;
    private static Dictionary<int, string> _layouts;
    private static Dictionary<string, int> _ids;

    public static event EventHandler Loaded;

    public static bool IsLoaded { get; private set; }

    public static Exception LoadError { get; private set; }

    public static void SetInstanceFactory(Func<PlatformBootstrapperBase> factory)
    {
        _factory = factory;
        Android.Views.LayoutInflater.LayoutPathResolver = GetLayoutPath;
        Android.Views.LayoutInflater.IdResolver = name => GetIds().TryGetValue(name, out int id) ? id : 0;
        Android.Views.LayoutInflater.ViewFactory = CreateView;
        Android.Content.Res.Resources.ValueResolver = ResourceValues.Get;
    }

    public static void Load(object context, object state, Func<PlatformBootstrapperBase> factory)
    {
        if (Interlocked.Exchange(ref _loadStarted, 1) == 1)
            return;
        try
        {
            (factory ?? _factory)().Start();
            IsLoaded = true;
        }
        catch (Exception e)
        {
            LoadError = e;
        }
        finally
        {
            LoadDone.Set();
        }
        if (IsLoaded)
            Loaded?.Invoke(null, EventArgs.Empty);
    }

    public static bool WaitLoaded(TimeSpan timeout)
    {
        return LoadDone.Wait(timeout) && IsLoaded;
    }

    private static string GetLayoutPath(int layoutId)
    {
        if (_layouts == null)
        {
            var layouts = new Dictionary<int, string>();
            foreach (FieldInfo field in typeof(Resource.Layout).GetFields(BindingFlags.Public | BindingFlags.Static))
                layouts[(int)field.GetValue(null)] = field.Name;
            _layouts = layouts;
        }
        if (!_layouts.TryGetValue(layoutId, out string name))
            return null;
        return Path.Combine(Path.GetDirectoryName(typeof(AndroidBindingModule).Assembly.Location), "Resources", "layout", name + ".xml");
    }

    private static Dictionary<string, int> GetIds()
    {
        if (_ids == null)
        {
            var ids = new Dictionary<string, int>();
            foreach (FieldInfo field in typeof(Resource.Id).GetFields(BindingFlags.Public | BindingFlags.Static))
                ids[field.Name] = (int)field.GetValue(null);
            _ids = ids;
        }
        return _ids;
    }

    private static Android.Views.View CreateView(string tag, Android.Content.Context context, Android.Util.IAttributeSet attrs)
    {
        Type type = ViewTypeRegistry<Android.Views.View>.Instance.Find(tag);
        if (type == null && !IsLoaded && WaitLoaded(TimeSpan.FromSeconds(30)))
            type = ViewTypeRegistry<Android.Views.View>.Instance.Find(tag);
        ReflectionRegistry.Constructor ctor = type == null ? null : ReflectionRegistry.GetConstructor(type);
        if (ctor == null)
            throw new InvalidOperationException("No registered view for the layout tag " + tag + ".");
        var view = (Android.Views.View)ctor.Create(new object[] { context, attrs });
        // Layouts bind with pkg:Bind="Member Path; ..." and name a list's row layout with pkg:ItemTemplate="@layout/name".
        string bind = attrs?.GetAttributeValue(ResourceValues.AutoNs, "Bind");
        if (bind != null)
            Dispatcher.Current().SetValue(view, "Bind", bind);
        string template = attrs?.GetAttributeValue(ResourceValues.AutoNs, "ItemTemplate");
        if (template != null)
            Dispatcher.Current().SetValue(view, "ItemTemplate", ResourceValues.Find("layout", template.Substring(template.IndexOf('/') + 1)));
        return view;
    }
}

public static class Tools
{
    public static void Initialize(bool isDebug)
    {
    }

    public static void SetPrecompiled(bool value)
    {
    }
}
