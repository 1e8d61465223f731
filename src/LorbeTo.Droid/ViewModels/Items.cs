using System;
using System.Windows.Input;

public class AmountFormat
{
    public AmountFormat(decimal? item, string currencySymbol, string coinSymbol = null)
    {
        this.Item = item;
        this.CurrencySymbol = currencySymbol;
        this.CoinSymbol = coinSymbol;
    }

    public decimal? Item { get; }

    public string CurrencySymbol { get; }

    public string CoinSymbol { get; }

    public bool HasValue => this.Item.HasValue;

    public string TitleValue => this.CurrencySymbol != null ? this.CurrencyFormatFract : this.FullFormat6Fract;

    public string FullFormatInt => this.Item?.ToString("#,0");

    public string FullFormat6Fract => this.Item?.ToString("#,0.######");

    public string CurrencyFormatFract => this.Item == null ? null : this.CurrencySymbol + this.Item.Value.ToString("#,0.00");

    public string KiloFormat6NoSymbol => Kilo(6);

    public string KiloFormat8NoSymbol => Kilo(8);

    public string CurrencyKiloFormat => this.Item == null ? null : this.CurrencySymbol + Kilo(2);

    public string CoinKiloFormat6 => this.Item == null || this.CoinSymbol == null ? Kilo(6) : Kilo(6) + " " + this.CoinSymbol;

    private string Kilo(int fractionDigits)
    {
        if (this.Item == null)
        {
            return null;
        }
        decimal value = this.Item.Value;
        string suffix = "";
        if (Math.Abs(value) >= 1000000000m)
        {
            value /= 1000000000m;
            suffix = "B";
        }
        else if (Math.Abs(value) >= 1000000m)
        {
            value /= 1000000m;
            suffix = "M";
        }
        else if (Math.Abs(value) >= 1000m)
        {
            value /= 1000m;
            suffix = "K";
        }
        return value.ToString("#,0." + new string('#', fractionDigits)) + suffix;
    }
}

public class MenuAction
{
    public MenuAction(string name, ICommand command, object parameter = null)
    {
        this.Name = name;
        this.Command = command;
        this.Parameter = parameter;
    }

    public string Name { get; }

    public ICommand Command { get; }

    public object Parameter { get; }
}

public class AppItem
{
    public string Icon { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public int TotalItems { get; set; }

    public string TotalItemsDisplay => this.TotalItems.ToString("#,0");

    public AmountFormat Balance { get; set; }
}

public class TokenEntry { }

public enum TransactionType
{
    Receive,
    Send
}

public enum TransactionGroupType
{
    Today,
    Yesterday,
    Earlier
}

public class TransactionItem
{
    public TransactionType TxType { get; set; }
}

public class ImageOptions { }

public class IconOptions { }

public class ThemeOption
{
    public static readonly ThemeOption Default = new ThemeOption("Default");
    public static readonly ThemeOption Light = new ThemeOption("Light");
    public static readonly ThemeOption Dark = new ThemeOption("Dark");

    public ThemeOption(string name)
    {
        this.Name = name;
    }

    public string Name { get; }
}

public class LanguageOption
{
    public string Name { get; }
}

public class CurrencyOption
{
    public string Name { get; }

    public string Symbol { get; }
}

public class SortOption
{
    public string Name { get; }
}

public class StoredItem
{
    public string Id { get; set; }

    public string Content { get; set; }
}

public class StoredValue
{
    public string Id { get; set; }

    public string Content { get; set; }
}

public class PinAttempt
{
    public int Id { get; set; }

    public int AttemptCount { get; set; }

    public string Content { get; set; }
}

public class ExportInfo
{
    public class Entry
    {
        public string Name { get; set; }
    }
}

namespace LorbeTo
{
    public class WalletMementoWrapper { }
}

public class SyncTask : PageBase { }

public class DisplaySettingsChangedMessage { }

public class CopyViewMessage
{
    public CopyViewMessage(string target)
    {
        this.Target = target;
    }

    public string Target { get; }
}
