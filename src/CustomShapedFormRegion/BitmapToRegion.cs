using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CustomShapedFormRegion
{
    /// <summary>
    /// Shapes a borderless window from its background bitmap.
    /// </summary>
    public static class BitmapToRegion
    {
        // The size the window backgrounds are designed for, at 96 dpi.
        private const int DESIGN_WIDTH = 520;
        private const int DESIGN_HEIGHT = 360;
        private const int DESIGN_DPI = 96;

        public static Size GetNewSize(int dpi)
        {
            return new Size(DESIGN_WIDTH * dpi / DESIGN_DPI, DESIGN_HEIGHT * dpi / DESIGN_DPI);
        }

        /// <summary>
        /// The region of every pixel whose colour lies farther than tolerance from the key colour,
        /// the distance being the sum of the red, green and blue differences.
        /// </summary>
        public static Region getRegionFast(Bitmap bitmap, Color transparencyKey, int tolerance)
        {
            int width = bitmap.Width;
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, bitmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] row = new int[width];
            GraphicsPath path = new GraphicsPath();
            for (int y = 0; y < bitmap.Height; y++)
            {
                Marshal.Copy(IntPtr.Add(data.Scan0, y * data.Stride), row, 0, width);
                int start = -1;
                for (int x = 0; x <= width; x++)
                {
                    bool kept = false;
                    if (x < width)
                    {
                        Color c = Color.FromArgb(row[x]);
                        kept = Math.Abs(c.R - transparencyKey.R) + Math.Abs(c.G - transparencyKey.G) + Math.Abs(c.B - transparencyKey.B) > tolerance;
                    }
                    if (kept && start < 0)
                    {
                        start = x;
                    }
                    else if (!kept && start >= 0)
                    {
                        path.AddRectangle(new Rectangle(start, y, x - start, 1));
                        start = -1;
                    }
                }
            }
            bitmap.UnlockBits(data);
            return new Region(path);
        }
    }
}
