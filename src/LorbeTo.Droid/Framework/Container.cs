using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

public interface IDependencyContainer : IServiceProvider
{
    void Bind(Type service, Type implementation, bool singleton);

    void BindToConstant(Type service, object instance);

    bool CanResolve(Type service);

    object Resolve(Type service);
}

public abstract class ServiceContainer : IDependencyContainer
{
    public abstract void Bind(Type service, Type implementation, bool singleton);

    public abstract void BindToConstant(Type service, object instance);

    public abstract bool CanResolve(Type service);

    public abstract object Resolve(Type service);

    public abstract object Create(Type type);

    public object GetService(Type serviceType)
    {
        return CanResolve(serviceType) ? Resolve(serviceType) : null;
    }
}

public class DependencyContainer : ServiceContainer
{
    private readonly object _lock = new object();
    private readonly Dictionary<Type, Type> _bindings = new Dictionary<Type, Type>();
    private readonly HashSet<Type> _singletons = new HashSet<Type>();
    private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

    public DependencyContainer()
    {
        BindToConstant(typeof(ServiceContainer), this);
        BindToConstant(typeof(IDependencyContainer), this);
    }

    public override void Bind(Type service, Type implementation, bool singleton)
    {
        lock (_lock)
        {
            if (service != implementation)
                _bindings[service] = implementation;
            if (singleton)
                _singletons.Add(implementation);
        }
    }

    public override void BindToConstant(Type service, object instance)
    {
        lock (_lock)
            _instances[service] = instance;
    }

    public override bool CanResolve(Type service)
    {
        lock (_lock)
            return _instances.ContainsKey(service) || _bindings.ContainsKey(service) || ReflectionRegistry.GetConstructor(service) != null;
    }

    public override object Create(Type type)
    {
        lock (_lock)
        {
            if (_bindings.TryGetValue(type, out var implementation))
                type = implementation;
        }
        ReflectionRegistry.Constructor ctor = ReflectionRegistry.GetConstructor(type);
        if (ctor == null)
            throw new InvalidOperationException("No registered constructor for " + type.FullName + ".");
        var args = new object[ctor.ParameterTypes.Length];
        for (int i = 0; i < args.Length; i++)
            args[i] = Resolve(ctor.ParameterTypes[i]);
        return ctor.Create(args);
    }

    public override object Resolve(Type service)
    {
        Type implementation;
        lock (_lock)
        {
            if (_instances.TryGetValue(service, out var instance))
                return instance;
            if (_bindings.TryGetValue(service, out implementation))
                return Resolve(implementation);
            if (!_singletons.Contains(service))
                return Create(service);
        }
        object created = Create(service);
        lock (_lock)
        {
            if (_instances.TryGetValue(service, out var existing))
                return existing;
            _instances[service] = created;
            return created;
        }
    }
}

public static class Dispatcher
{
    private static readonly Messenger MessengerInstance = new Messenger();
    private static readonly ThreadManager ThreadManagerInstance = new ThreadManager();
    private static readonly AttachedValueProvider AttachedValues = new AttachedValueProvider();
    private static readonly DependencyContainer Defaults = new DependencyContainer();

    static Dispatcher()
    {
        Defaults.BindToConstant(typeof(IIntentRouter), new IntentRouter());
    }

    public static IDependencyContainer Container { get; internal set; }

    public static ServiceProvider GetProvider()
    {
        return ServiceProvider.Current;
    }

    public static Messenger GetMessenger()
    {
        return MessengerInstance;
    }

    public static AttachedValueProvider Current()
    {
        return AttachedValues;
    }

    public static ThreadManager e()
    {
        return ThreadManagerInstance;
    }

    public static T Resolve<T>(string name = null, params ErrorArgument[] parameters)
    {
        return (T)Container.Resolve(typeof(T));
    }

    public static T GetService<T>(string name = null, params ErrorArgument[] parameters)
    {
        IDependencyContainer container = Container ?? Defaults;
        return container.CanResolve(typeof(T)) ? (T)container.Resolve(typeof(T)) : default(T);
    }

    public static T Create<T>(string name = null, params ErrorArgument[] parameters)
    {
        return (T)((ServiceContainer)Container).Create(typeof(T));
    }
}

public enum DispatchPriority
{
    Normal
}

public sealed class ThreadManager
{
    public Task m3(Action action, DispatchPriority priority, CancellationToken token)
    {
        var done = new TaskCompletionSource<object>();
        Android.App.Application.SynchronizationContext.Post(state =>
        {
            if (token.IsCancellationRequested)
            {
                done.TrySetCanceled();
                return;
            }
            try
            {
                action();
                done.TrySetResult(null);
            }
            catch (Exception e)
            {
                done.TrySetException(e);
            }
        }, null);
        return done.Task;
    }
}

public interface IMessageHandler<in TMessage>
{
    void Handle(object sender, TMessage message);
}

public interface IMessageSource
{
}

public sealed class Messenger
{
    private readonly List<(Type Type, Action<object, object> Handler)> _handlers = new List<(Type, Action<object, object>)>();

    public IDisposable Subscribe<TMessage>(Action<object, TMessage> handler)
    {
        var entry = (typeof(TMessage), (Action<object, object>)((sender, message) => handler(sender, (TMessage)message)));
        lock (_handlers)
            _handlers.Add(entry);
        return new Subscription(() =>
        {
            lock (_handlers)
                _handlers.Remove(entry);
        });
    }

    public void Publish(object sender, object message)
    {
        List<(Type Type, Action<object, object> Handler)> handlers;
        lock (_handlers)
            handlers = new List<(Type, Action<object, object>)>(_handlers);
        foreach (var entry in handlers)
        {
            if (entry.Type.IsInstanceOfType(message))
                entry.Handler(sender, message);
        }
    }
}

public sealed class Subscription : IDisposable
{
    private Action _dispose;

    public Subscription(Action dispose)
    {
        _dispose = dispose;
    }

    public void Dispose()
    {
        Interlocked.Exchange(ref _dispose, null)?.Invoke();
    }
}

public static class CompletedTask
{
    public static readonly Task<bool> True = Task.FromResult(true);
    public static readonly Task<bool> False = Task.FromResult(false);

    public static T[] Empty<T>()
    {
        return Array.Empty<T>();
    }

    public static T[] EmptyArray<T>()
    {
        return Array.Empty<T>();
    }
}
