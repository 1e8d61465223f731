using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;

public class BindingTemplate
{
    private readonly List<BindingTemplate> _children = new List<BindingTemplate>();

    public string BindingText { get; private set; }

    public void Binding(string text)
    {
        BindingText = text;
    }

    public void Add(BindingTemplate child)
    {
        _children.Add(child);
    }

    public BindingTemplate Template()
    {
        return this;
    }

    // Menu items from the template's source on the context; a nested template reads each of those items in turn.
    public List<MenuAction> Build(object context, Android.Views.View view)
    {
        var items = new List<MenuAction>();
        foreach (object item in Evaluate(BindingText, context, view) as IEnumerable ?? new object[0])
        {
            foreach (BindingTemplate child in _children)
            {
                if (child is CommandBinding command)
                    items.Add(new MenuAction(Evaluate(command.BindingText ?? "{Name}", item, view) as string, Evaluate(command.Target, item, view) as ICommand, Evaluate(command.Source, item, view)));
                else
                    items.AddRange(child.Build(item, view));
            }
        }
        return items;
    }

    // "{A.B.M($context), Options}": registered getters and methods, $Rel(Type) for an enclosing view, DataContext of a view.
    private static object Evaluate(string text, object context, Android.Views.View view)
    {
        object value = context;
        foreach (string segment in text.Trim('{', '}').Split(',')[0].Split('.'))
        {
            int paren = segment.IndexOf('(');
            string name = paren < 0 ? segment : segment.Substring(0, paren);
            string argument = paren < 0 ? null : segment.Substring(paren + 1).TrimEnd(')');
            if (value == null)
                return null;
            if (name == "$Rel")
                value = BindingServices.Current().FindParent(view, argument, 1u);
            else if (name == "DataContext")
                value = BindingHelpers.GetDataContext(value);
            else if (argument != null)
                value = ReflectionRegistry.GetMethod(value.GetType(), name)?.Invoke(value, argument.Length == 0 ? new object[0] : new[] { context });
            else
                value = ReflectionRegistry.GetGetter(value.GetType(), name)?.Invoke(value);
        }
        return value;
    }
}

public sealed class CommandBinding : BindingTemplate
{
    public string Target { get; private set; }

    public string Source { get; private set; }

    public void TargetPath(string path)
    {
        Target = path;
    }

    public void SourcePath(string path)
    {
        Source = path;
    }

    public void Mode(string mode)
    {
    }

    public void Expression(object expression)
    {
    }
}

public sealed class SearchMenuFactory
{
    public static readonly SearchMenuFactory Instance = new SearchMenuFactory();

    private SearchMenuFactory()
    {
    }
}
