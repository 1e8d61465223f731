using System;
using System.Collections.Generic;

public static class ReflectionRegistry
{
    public sealed class Constructor
    {
        public Func<object[], object> Create;
        public Type[] ParameterTypes;
    }

    public sealed class Method
    {
        public Func<object, object[], object> Invoke;
        public Type[] ParameterTypes;
    }

    private static readonly object Lock = new object();
    private static readonly Dictionary<Type, Constructor> Constructors = new Dictionary<Type, Constructor>();
    private static readonly Dictionary<(Type, string), Func<object, object>> Getters = new Dictionary<(Type, string), Func<object, object>>();
    private static readonly Dictionary<(Type, string), Action<object, object>> Setters = new Dictionary<(Type, string), Action<object, object>>();
    private static readonly Dictionary<(Type, string), Method> Methods = new Dictionary<(Type, string), Method>();
    private static readonly Dictionary<(Type, string, Type), Func<object, Delegate>> DelegateFactories = new Dictionary<(Type, string, Type), Func<object, Delegate>>();

    public static void AddConstructor(Type type, Func<object[], object> create, Type[] parameterTypes)
    {
        lock (Lock)
            Constructors[type] = new Constructor { Create = create, ParameterTypes = parameterTypes };
    }

    public static void AddGetter<T>(Type type, string name, bool isBindable, Func<object, T> getter)
    {
        lock (Lock)
            Getters[(type, name)] = target => getter(target);
    }

    public static void AddSetter<T>(Type type, string name, bool isBindable, Action<object, T> setter)
    {
        lock (Lock)
            Setters[(type, name)] = (target, value) => setter(target, (T)value);
    }

    public static void AddMethod(Type type, string name, Func<object, object[], object> invoke, Type[] parameterTypes)
    {
        lock (Lock)
            Methods[(type, name)] = new Method { Invoke = invoke, ParameterTypes = parameterTypes };
    }

    public static void AddDelegateFactory(Type type, string name, Type delegateType, Func<object, Delegate> factory, Type[] parameterTypes)
    {
        lock (Lock)
            DelegateFactories[(type, name, delegateType)] = factory;
    }

    public static Constructor GetConstructor(Type type)
    {
        lock (Lock)
            return Constructors.TryGetValue(type, out var ctor) ? ctor : null;
    }

    public static Func<object, object> GetGetter(Type type, string name)
    {
        return Find(Getters, type, name);
    }

    public static Action<object, object> GetSetter(Type type, string name)
    {
        return Find(Setters, type, name);
    }

    public static Method GetMethod(Type type, string name)
    {
        return Find(Methods, type, name);
    }

    public static Func<object, Delegate> GetDelegateFactory(Type type, string name, Type delegateType)
    {
        lock (Lock)
            return DelegateFactories.TryGetValue((type, name, delegateType), out var factory) ? factory : null;
    }

    private static TValue Find<TValue>(Dictionary<(Type, string), TValue> table, Type type, string name) where TValue : class
    {
        lock (Lock)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (table.TryGetValue((t, name), out var value))
                    return value;
            }
            foreach (Type i in type.GetInterfaces())
            {
                if (table.TryGetValue((i, name), out var value))
                    return value;
            }
            return null;
        }
    }
}

public sealed class ReflectionManager
{
}

public sealed class ViewTypeRegistry<TView>
{
    public static readonly ViewTypeRegistry<TView> Instance = new ViewTypeRegistry<TView>();

    private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

    public void Add(string name, Type type)
    {
        lock (_types)
            _types[name] = type;
    }

    public void AddAlias(string alias, Type type)
    {
        Add(alias, type);
    }

    public Type Find(string name)
    {
        lock (_types)
        {
            if (_types.TryGetValue(name, out var type))
                return type;
            int dot = name.LastIndexOf('.');
            return dot >= 0 && _types.TryGetValue(name.Substring(dot + 1), out type) ? type : null;
        }
    }
}

public delegate void TypedEventHandler<in TSender, in TArgs>(TSender sender, TArgs args);

public sealed class WeakEventListener
{
    private readonly WeakReference _target;
    private readonly Action<object, object, object> _handler;

    public WeakEventListener(object target, Action<object, object, object> handler)
    {
        _target = new WeakReference(target);
        _handler = handler;
    }

    public void Raise<TArgs>(object sender, TArgs args)
    {
        object target = _target.Target;
        if (target != null)
            _handler(target, sender, args);
    }
}
