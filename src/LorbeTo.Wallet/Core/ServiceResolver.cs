using System.Collections.Generic;

/// <summary>
/// Values handed to a wallet call by token (a password, an address, ...).
/// </summary>
public sealed class ServiceResolver : Dictionary<string, object>
{
    public T Resolve<T>(string token, T defaultValue, bool throwIfMissing)
    {
        object value;
        if (this.TryGetValue(token, out value))
        {
            return (T)value;
        }

        if (throwIfMissing)
        {
            throw new KeyNotFoundException(token);
        }

        return defaultValue;
    }
}

public static class ServiceTokens
{
    /// <summary>
    /// A NativeKeyItem holding the password.
    /// </summary>
    public const string Password = "Password";

    /// <summary>
    /// A bool: open a wallet's store as it is instead of setting it up.
    /// </summary>
    public const string SkipSetup = "SkipSetup";
}

public static class ServiceNameTokens
{
    /// <summary>
    /// The address string a keystore file names.
    /// </summary>
    public const string Address = "Address";
}
