/*
 * Draws small bar images whose filled width follows a ratio from 0 to 1, and keeps each drawn
 * image in a static table keyed by its rounded fill width. Later calls whose ratio rounds to the
 * same width get the same Image object back. The two methods use different sizes, colours and
 * caches but follow the same steps: check the range, round to pixels, look up the cache, and on a
 * miss draw and store the bitmap.
 */
using System.Collections;
using System.Drawing;
using NUnit.Framework;

namespace JetBrains.dotTrace.Controls.IconCreator {
    public class RatioIconCreator {
        static readonly Pen myBlackPen = new Pen(Color.Black);

        static readonly Brush myBrush = new SolidBrush(Color.FromArgb(127, 165, 255));
        static Hashtable myCache = new Hashtable();

        /// <summary>
        /// Maps the ratio onto 0 to 24 filled pixels. For example, 0.5 gives Round(12.0) = 12, and
        /// 0.52 gives Round(12.48) = 12 too, so both return one cached bitmap.
        /// </summary>
        public static Image GetImage(float ratio) {
            Assertion.Assert(0f <= ratio && ratio <= 1f);
            var alpha = (int)System.Math.Round(ratio * 24f);

            if (myCache.Contains(alpha)) {
                return (Image)myCache[alpha];
            }

            Image image = new Bitmap(30, 16);
            Graphics graphics = Graphics.FromImage(image);

            // The outline spans x 2 to 27 and y 3 to 12. The fill starts one pixel inside at
            // (3,4), so a full ratio's 24 pixels end at x 26, just inside the right border.
            graphics.DrawRectangle(myBlackPen, 2, 3, 25, 9);
            graphics.FillRectangle(myBrush, 3, 4, alpha, 8);

            myCache.Add(alpha, image);

            return image;
        }

        static Hashtable myProgressImageCache = new Hashtable();

        /// <summary>
        /// Same scheme on an 80x16 bitmap, with 0 to 74 pixels inside a 75-wide outline and a
        /// separate cache. For example, 0.25 gives Round(18.5) = 18 under the default round-to-even
        /// rule.
        /// </summary>
        public static Image GetProgressImage(float ratio) {
            Assertion.Assert(0f <= ratio && ratio <= 1f);
            Brush brush = new SolidBrush(Color.Green);
            Pen black = new Pen(Color.Black);

            Assertion.Assert(0f <= ratio && ratio <= 1f);
            var size = (int)System.Math.Round(ratio * 74f);

            if (myProgressImageCache.Contains(size)) {
                return (Image)myProgressImageCache[size];
            }

            Image image = new Bitmap(80, 16);
            Graphics graphics = Graphics.FromImage(image);

            graphics.DrawRectangle(black, 2, 3, 75, 9);
            graphics.FillRectangle(brush, 3, 4, size, 8);

            myProgressImageCache.Add(size, image);

            return image;
        }
    }
}
