using System;
using System.Windows.Input;

public sealed class ActionCommand : ICommand
{
    private readonly Action<object> m_Execute;

    public ActionCommand(Action<object> execute)
    {
        this.m_Execute = execute;
    }

    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object parameter)
    {
        return true;
    }

    public void Execute(object parameter)
    {
        this.m_Execute(parameter);
    }
}
