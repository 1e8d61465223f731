using System;

/// <summary>
/// A bindable object that can be connected and disconnected, and raises StateChanged when its state
/// changes.
/// </summary>
public interface IConnectable : IBindable
{
    void Connect();

    void Disconnect();

    event EventHandler StateChanged;
}
