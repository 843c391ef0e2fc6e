/*
 * Turns a text into a QR code bitmap and shows it. Setting EncodedText runs ZXing's QRCodeWriter
 * to get a 256 by 256 bit matrix, paints each set module opaque black and each clear one white,
 * and hands the ARGB bitmap to the ImageView. A null or empty text clears the image instead.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using ZXing;
using ZXing.QrCode;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Shows EncodedText as a QR code, drawn black on white at the given size in pixels.
    /// </summary>
    public class QRCodeImageView : ImageView
    {
        private const int CodeSize = 256;
        private string _encodedText;

        public QRCodeImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string EncodedText
        {
            get { return _encodedText; }
            set
            {
                _encodedText = value;
                SetImageBitmap(string.IsNullOrEmpty(value) ? null : Encode(value));
            }
        }

        private static Bitmap Encode(string text)
        {
            var matrix = new QRCodeWriter().encode(text, BarcodeFormat.QR_CODE, CodeSize, CodeSize);
            var pixels = new int[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    // The pixel array is row-major, so module (x, y) lands at index y * Width + x,
                    // while the matrix indexer takes the column first.
                    pixels[y * matrix.Width + x] = matrix[x, y] ? Color.Black.ToArgb() : Color.White.ToArgb();
                }
            }
            return Bitmap.CreateBitmap(pixels, matrix.Width, matrix.Height, Bitmap.Config.Argb8888);
        }
    }
}
