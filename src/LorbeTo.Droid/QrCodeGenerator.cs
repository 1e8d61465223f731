/*
 * Turns a string into a QR code Android Bitmap through one shared instance: the first three
 * characters are dropped and ZXing encodes the rest at the given size with no margin.
 */
using System;

using Android.Graphics;

using SelnerexMobile.JavaSupport.Interfaces;

using ZXing;
using ZXing.QrCode;

/// <summary>
/// Implements <see cref="ICIS"/>.
/// </summary>
public class QrCodeGenerator : Java.Lang.Object, ICIS
{
    /// <summary>
    /// The instance of <see cref="QrCodeGenerator"/>.
    /// </summary>
    public static readonly ICIS Instance = new QrCodeGenerator();

    /// <summary>
    /// Private, so Instance is the only object.
    /// </summary>
    private QrCodeGenerator()
    {
    }

    public Bitmap CreateQrCode(String data, int height, int width)
    {
        // Needs at least three characters, or Substring throws; "ABChello" encodes "hello".
        data = data.Substring(3);

        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width,
                Margin = 0
            }
        };

        return writer.Write(data);
    }
}
