/*
 * Paints strokes into a Texture2D by stamping a round brush every half radius along each segment.
 * The distance left after the last stamp carries into the next call, so joined segments keep even
 * spacing. Both paint methods copy out only the segment's bounding rectangle with GetPixels, stamp
 * into that block through fDrawPoint or fDrawPointStiker, and write it back with SetPixels. The
 * brush alpha mask from getBrush and the carry array are static and shared by both paint methods.
 * The sticker variant takes stroke colors from a second texture at the same pixels instead of one
 * flat color.
 */
using UnityEngine;

namespace DraleNor
{
    public class Drawing
    {
        /// <summary>
        /// Returns tex itself, changed in place. mRestDistance[index] holds the distance since the
        /// previous stamp. While rad stays the same it stays between 0 and halfRad, because the
        /// else branch adds to it only when the sum is at most halfRad.
        /// </summary>
        public static Texture2D PaintLineStiker(int index, Vector2 to, Vector2 from, float rad, Color col, float hardness, Texture2D tex, Texture2D stiker)
        {
            float halfRad = rad / 2f;

            // The brush is built from the first call's rad and rebuilt when a call's rad differs.
            if (mBrush == null || mBrush.Length != 4 * (int)rad * (int)rad)
            {
                mBrush = getBrush((int)rad);
            }

            float restDistance = Vector2.Distance(from, to);
            // When the segment is too short to reach the next stamp, only the carry grows.
            // Example: rad 10, carry 2 and segment 2 give 4, which is not above 5, so no pixels
            // change.
            if (mRestDistance[index] + restDistance > halfRad)
            {
                // The first stamp sits where the carry plus the distance travelled from the from
                // point reaches halfRad.
                float done = halfRad - mRestDistance[index];

                Vector2 direction = (to - from) / restDistance;

                // The segment's bounding box is grown by rad on each side and clamped to the
                // texture. Example: from (5,5) to (20,5) with rad 10 on a 100x100 texture gives x
                // 0..30 and y 0..15, so w is 30 and h is 15.
                int minY = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - rad, 0, tex.height);
                int minX = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - rad, 0, tex.width);

                int maxY = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + rad, 0, tex.height);
                int maxX = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + rad, 0, tex.width);

                int w = maxX - minX;
                int h = maxY - minY;

                // Moves from into block-local coordinates, so stamp centres index the w by h pixel
                // block directly.
                from.Set(from.x - minX, from.y - minY);

                Color[] texturePixels = tex.GetPixels(minX, minY, w, h, 0);
                // Read from the same rectangle as the texture, so index pos means the same pixel
                // in both arrays.
                Color[] stikerPixels = stiker.GetPixels(minX, minY, w, h, 0);

                while (done < restDistance)
                {
                    // Stamp centres are truncated to whole pixels.
                    texturePixels = fDrawPointStiker(texturePixels, w, h, mBrush, (int)rad, (int)(from.x + (done * direction.x)), (int)(from.y + (done * direction.y)), col, stikerPixels);

                    done += halfRad;
                }

                // Example: rad 10, carry 2, segment 12. Stamps land at 3 and 8, done ends at 13,
                // and the carry becomes 12 - 8 = 4, the distance since the last stamp.
                mRestDistance[index] = restDistance - (done - halfRad);

                // SetPixels changes only the CPU-side copy; Unity shows the change after Apply,
                // which this method leaves to the caller.
                tex.SetPixels(minX, minY, w, h, texturePixels, 0);
                return tex;
            }
            else
            {
                mRestDistance[index] += restDistance;
                return tex;
            }
        }

        /// <summary>
        /// Uses the same spacing, carry entry, brush and bounding block as PaintLineStiker, but
        /// stamps the flat color col.
        /// </summary>
        public static Texture2D PaintLine(int index, Vector2 to, Vector2 from, float rad, Color col, float hardness, Texture2D tex)
        {
            float halfRad = rad / 2f;

            if (mBrush == null || mBrush.Length != 4 * (int)rad * (int)rad)
            {
                mBrush = getBrush((int)rad);
            }

            float restDistance = Vector2.Distance(from, to);
            if (mRestDistance[index] + restDistance > halfRad)
            {
                float done = halfRad - mRestDistance[index];

                Vector2 direction = (to - from) / restDistance;

                int minY = (int)Mathf.Clamp(Mathf.Min(from.y, to.y) - rad, 0, tex.height);
                int minX = (int)Mathf.Clamp(Mathf.Min(from.x, to.x) - rad, 0, tex.width);

                int maxY = (int)Mathf.Clamp(Mathf.Max(from.y, to.y) + rad, 0, tex.height);
                int maxX = (int)Mathf.Clamp(Mathf.Max(from.x, to.x) + rad, 0, tex.width);

                int w = maxX - minX;
                int h = maxY - minY;

                from.Set(from.x - minX, from.y - minY);

                Color[] texturePixels = tex.GetPixels(minX, minY, w, h, 0);

                while (done < restDistance)
                {
                    texturePixels = fDrawPoint(texturePixels, w, h, mBrush, (int)rad, (int)(from.x + (done * direction.x)), (int)(from.y + (done * direction.y)), col);

                    done += halfRad;
                }

                mRestDistance[index] = restDistance - (done - halfRad);

                tex.SetPixels(minX, minY, w, h, texturePixels, 0);
                return tex;
            }
            else
            {
                mRestDistance[index] += restDistance;
                return tex;
            }
        }

        /// <summary>
        /// Builds a mask 2*rad pixels on each side, stored row by row in y. Red is 1 and alpha is
        /// the GaussFalloffRandom value for each pixel's distance from the centre, with inRadius
        /// 2*rad.
        /// </summary>
        private static Color[] getBrush(int rad)
        {
            int diam = 2 * rad;

            Color[] brush = new Color[4 * rad * rad];

            for (int x = 0; x < diam; x++)
            {
                for (int y = 0; y < diam; y++)
                {
                    // The centre is at (rad + 0.5, rad + 0.5); integer division of the even diam
                    // is exact.
                    Vector2 point = new Vector2(diam / 2, diam / 2) + new Vector2(0.5f, 0.5f);

                    float distance = Vector2.Distance(point, new Vector2(x, y));

                    // Example: rad 10 gives about 0.94 near the centre and about 0.33 ten pixels
                    // out.
                    distance = GaussFalloffRandom(distance, rad * 2);

                    int index = (y * diam) + x;

                    brush[index] = new Color32(255, 0, 0, 0);
                    brush[index] = (distance < rad * 2) ? Color.Lerp(brush[index], new Color32(255, 0, 0, 255), distance) : (Color)new Color32(255, 255, 255, 0);
                }
            }

            return brush;
        }

        /// <summary>
        /// Cached brush for the last radius used. Its length, 4*rad*rad, is what the paint methods
        /// compare to decide whether to rebuild it.
        /// </summary>
        private static Color[] mBrush;

        /// <summary>
        /// Рисование стикера
        /// </summary>
        private static Color[] fDrawPointStiker(Color[] texPixels, int texWidth, int texHeight, Color[] brush, int rad, int centerX, int centerY, Color col, Color[] stiker)
        {
            // Visits the square of side 2*rad around the centre and clips rows and columns that
            // fall outside the block.
            for (int y = -rad; y < rad; y++)
            {
                if ((centerY + y >= 0) && (centerY + y < texHeight))
                {
                    for (int x = -rad; x < rad; x++)
                    {
                        if ((centerX + x >= 0) && (centerX + x < texWidth))
                        {
                            // Row-major index into the block passed in, using the block width
                            // rather than the full texture width.
                            int pos = ((centerY + y) * texWidth) + centerX;
                            pos += x;

                            // The same square offset into the brush mask, whose rows are 2*rad
                            // wide.
                            int brushPos = ((y + rad) * 2 * rad) + x + rad;

                            // Only pixels that already have some alpha take paint.
                            if (texPixels[pos].a == 0)
                                continue;

                            // Pixels where the sticker is fully transparent keep their current
                            // color.
                            if (stiker[pos].a == 0)
                                continue;

                            Color col2;
                            // Nearly transparent pixels blend from white toward col. More opaque
                            // ones blend from their current color toward the sticker's color at
                            // that pixel.
                            if (texPixels[pos].a < 0.1f)
                            {
                                // Color.Lerp clamps t to 0..1, so the random factor gives a blend
                                // between halfway and all the way to the target. About half the
                                // draws land exactly on the target.
                                col2 = Color.Lerp(Color.white, new Color(col.r, col.g, col.b, brush[brushPos].a), Random.Range(0.5f, 1.5f));
                            }
                            else
                            {
                                if (pos >= texPixels.Length || brushPos >= brush.Length)
                                    continue;

                                Color tmp = stiker[pos];
                                col2 = Color.Lerp(texPixels[pos], new Color(tmp.r, tmp.g, tmp.b, brush[brushPos].a), Random.Range(0.5f, 1.5f));
                            }

                            // Only blends whose alpha reaches 0.75 are written, and they are then
                            // made opaque. Example: an opaque pixel under brush alpha 0.5 gives
                            // 0.75 at t 0.5 and is written, but gives 0.5 at t 1 and is skipped,
                            // so edges vary from stamp to stamp.
                            if (col2.a < 0.75f)
                                continue;

                            col2.a = 1;
                            texPixels[pos] = col2;
                        }
                    }
                }
            }

            return texPixels;
        }

        /// <summary>
        /// Works like fDrawPointStiker without the sticker test, and blends toward col in both
        /// branches.
        /// </summary>
        private static Color[] fDrawPoint(Color[] texPixels, int texWidth, int texHeight, Color[] brush, int rad, int centerX, int centerY, Color col)
        {
            for (int y = -rad; y < rad; y++)
            {
                if ((centerY + y >= 0) && (centerY + y < texHeight))
                {
                    for (int x = -rad; x < rad; x++)
                    {
                        if ((centerX + x >= 0) && (centerX + x < texWidth))
                        {
                            int pos = ((centerY + y) * texWidth) + centerX;
                            pos += x;

                            int brushPos = ((y + rad) * 2 * rad) + x + rad;

                            if (texPixels[pos].a == 0)
                                continue;

                            Color col2;
                            if (texPixels[pos].a < 0.1f)
                            {
                                col2 = Color.Lerp(Color.white, new Color(col.r, col.g, col.b, brush[brushPos].a), Random.Range(0.5f, 1.5f));
                            }
                            else
                            {
                                col2 = Color.Lerp(texPixels[pos], new Color(col.r, col.g, col.b, brush[brushPos].a), Random.Range(0.5f, 1.5f));
                            }

                            if (col2.a < 0.75f)
                                continue;

                            col2.a = 1;
                            texPixels[pos] = col2;
                        }
                    }
                }
            }

            return texPixels;
        }

        /// <summary>
        /// Holds one carry entry, at index 0, shared by PaintLine and PaintLineStiker.
        /// </summary>
        private static float[] mRestDistance = new float[1] { 0f };

        /// <summary>
        /// Returns clamp01(360^-((distance/inRadius)^2.5 + 0.01)). This is about 0.94 at 0, about
        /// 0.33 at half of inRadius and about 0.003 at inRadius.
        /// </summary>
        public static float GaussFalloffRandom(float distance, float inRadius)
        {
            return Mathf.Clamp01(Mathf.Pow(360f, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f));
        }

    }
}
