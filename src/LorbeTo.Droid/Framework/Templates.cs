using System.Collections.Generic;

public class BindingTemplate
{
    private readonly List<BindingTemplate> _children = new List<BindingTemplate>();

    public string BindingText { get; private set; }

    public IReadOnlyList<BindingTemplate> Children => _children;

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
}

public sealed class CommandBinding : BindingTemplate
{
    private readonly List<object> _expressions = new List<object>();

    public string Target { get; private set; }

    public string Source { get; private set; }

    public string ModeText { get; private set; }

    public IReadOnlyList<object> Expressions => _expressions;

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
        ModeText = mode;
    }

    public void Expression(string expression)
    {
        _expressions.Add(expression);
    }

    public void Expression(object expression)
    {
        _expressions.Add(expression);
    }
}

public sealed class SearchMenuFactory
{
    public static readonly SearchMenuFactory Instance = new SearchMenuFactory();

    private SearchMenuFactory()
    {
    }
}
