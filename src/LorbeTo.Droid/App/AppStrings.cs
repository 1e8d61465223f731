public static class AppStrings
{
    public static string Balance => "Balance";

    public static string Copied => "Copied to the clipboard";

    public static string ListOn => "List on {0}";

    public static string Loading => "Loading…";

    public static string ScanUnavailable => "No camera? Tap here to pick an image with a QR code";

    public static string ScanUnavailableMessage => "No QR code was found in the image.";

    public static string StoragePermissionRationale => "Storage access is needed to read and save wallet files.";

    public static string TooShort => "Too short";

    public static string TransactionGroup => "{0} transactions";

    public static string AccountMismatch()
    {
        return "The key store holds another account than {0}.";
    }

    public static string Connect()
    {
        return "Connect";
    }

    public static string ConnectWalletMessage()
    {
        return "Connect the wallet kept in this phone's secure key store?";
    }

    public static string ConnectWalletTitle()
    {
        return "Connect wallet";
    }

    public static string EthereumWalletDescription()
    {
        return "An Ethereum account whose key never leaves the phone's secure key store.";
    }

    public static string EthereumWalletTitle()
    {
        return "Smart wallet";
    }
}
