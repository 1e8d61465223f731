// Stands in for Mono.Android's Android.Graphics: colours, ARGB bitmaps decoded through StbImageSharp, typefaces, rectangles and outlines.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics;

public struct Color
{
    readonly int m_argb;

    public Color(int argb) => m_argb = argb;

    public static Color Black => new Color(unchecked((int)0xFF000000));
    public static Color White => new Color(-1);

    public int ToArgb() => m_argb;

    public static explicit operator int(Color color) => color.m_argb;

    public static Color ParseColor(string colorString)
    {
        if (colorString == null || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9)
            || !uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        return new Color((int)(colorString.Length == 7 ? value | 0xFF000000 : value));
    }
    public override string ToString() => "#" + m_argb.ToString("X8");
}

public enum TypefaceStyle
{
    Normal = 0
}

[Flags]
public enum PaintFlags
{
    UnderlineText = 8
}

public class Typeface : Java.Lang.Object
{
    Typeface() { }

    public static Typeface Default { get; } = new Typeface();

    public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface();
}

public class PorterDuff : Java.Lang.Object
{
    public enum Mode
    {
        SrcIn = 5
    }
}

public class Rect : Java.Lang.Object
{
    public int Left { get; set; }
    public int Top { get; set; }
    public int Right { get; set; }
    public int Bottom { get; set; }
    public bool IsEmpty => Left >= Right || Top >= Bottom;

    public void Set(int left, int top, int right, int bottom)
    {
        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }

    public bool Contains(int x, int y) => !IsEmpty && x >= Left && x < Right && y >= Top && y < Bottom;
}

public class Outline : Java.Lang.Object
{
    public Rect Oval { get; } = new Rect();

    public void SetOval(int left, int top, int right, int bottom) => Oval.Set(left, top, right, bottom);
}

public sealed class Bitmap : Java.Lang.Object
{
    int[] m_pixels;

    Bitmap(int width, int height, int[] pixels)
    {
        if (width <= 0 || height <= 0)
            throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
        Width = width;
        Height = height;
        m_pixels = pixels ?? new int[width * height];
    }

    public int Width { get; }
    public int Height { get; }

    int[] Pixels => m_pixels ?? throw new Java.Lang.IllegalStateException("Can't call on a recycled bitmap");

    public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height, null);
    public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config) => new Bitmap(width, height, (int[])colors.Clone());

    public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
    {
        var result = new Bitmap(dstWidth, dstHeight, null);
        for (int y = 0; y < dstHeight; y++)
            for (int x = 0; x < dstWidth; x++)
                result.m_pixels[y * dstWidth + x] = src.GetPixel(x * src.Width / dstWidth, y * src.Height / dstHeight);
        return result;
    }

    public int GetPixel(int x, int y) => Pixels[y * Width + x];

    public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
    {
        for (int row = 0; row < height; row++)
            Array.Copy(Pixels, (y + row) * Width + x, pixels, offset + row * stride, width);
    }

    public void SetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
    {
        for (int row = 0; row < height; row++)
            Array.Copy(pixels, offset + row * stride, Pixels, (y + row) * Width + x, width);
    }

    public void EraseColor(int color) => Array.Fill(Pixels, color);

    public void Recycle() => m_pixels = null;

    public sealed class Config : Java.Lang.Object
    {
        public static readonly Config Argb8888 = new Config();
    }
}

public static class BitmapFactory
{
    // Decodes PNG, JPEG, BMP, GIF and the other formats StbImageSharp reads; null when the data is no image.
    public static Bitmap DecodeStream(Stream stream)
    {
        StbImageSharp.ImageResult image;
        try
        {
            image = StbImageSharp.ImageResult.FromStream(stream, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
        }
        catch (Exception)
        {
            return null;
        }
        var d = image.Data;
        var pixels = new int[image.Width * image.Height];
        for (int i = 0; i < pixels.Length; i++)
            pixels[i] = d[i * 4 + 3] << 24 | d[i * 4] << 16 | d[i * 4 + 1] << 8 | d[i * 4 + 2];
        return Bitmap.CreateBitmap(pixels, image.Width, image.Height, Bitmap.Config.Argb8888);
    }

    public static Task<Bitmap> DecodeStreamAsync(Stream stream) => Task.Run(() => DecodeStream(stream));
}
