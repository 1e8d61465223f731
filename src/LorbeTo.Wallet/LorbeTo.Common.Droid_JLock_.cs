/*
 * Turns failed native results into WalletSecurityException. ThrowForErrorCode always throws, with
 * the code's integer value in the message. The EnsureValid extensions pass a nonzero IntPtr
 * through unchanged and throw on IntPtr.Zero.
 */
using System;
using LorbeTo.Core.Exceptions;

internal static class NativeGuard
{
	public static void ThrowForErrorCode(WalletErrorCode errorCode)
	{
		throw new WalletSecurityException("error code " + ((int)errorCode).ToString());
	}

	public static IntPtr EnsureValid(this IntPtr handle, WalletErrorCode errorCode)
	{
		if (handle == IntPtr.Zero)
		{
			ThrowForErrorCode(errorCode);
		}

		return handle;
	}

	public static IntPtr EnsureValid(this IntPtr handle, string message)
	{
		if (handle == IntPtr.Zero)
		{
			throw new WalletSecurityException(message);
		}

		return handle;
	}
}
