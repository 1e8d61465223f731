using System;

namespace LorbeTo.Core.Exceptions
{
    public class WalletSecurityException : Exception
    {
        public WalletSecurityException(string message) : base(message)
        {
        }

        public int ErrorCode { get; private set; }

        public static WalletSecurityException Create(int errorCode)
        {
            return new WalletSecurityException("error code " + errorCode.ToString()) { ErrorCode = errorCode };
        }
    }
}
