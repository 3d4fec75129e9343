/*
 * Halves a texture's width and height by point sampling, not averaging: each output pixel copies
 * the top-left pixel of its 2x2 source block.
 */
using UnityEngine;

namespace BelleBex.Util {
    public static class ImageUtil {
        public static Texture2D DownScale(Texture2D texture) {
            Color32[] pixels = texture.GetPixels32();
            // The right shift rounds down, so for an odd width such as 5 the result is 2 pixels
            // wide and the last source column is never read.
            Texture2D result = new Texture2D(texture.width >> 1, texture.height >> 1);
            Color32[] newPixels = new Color32[result.width * result.height];
            for (int y = 0; y < result.height; ++y) {
                for (int x = 0; x < result.width; ++x) {
                    // Row y and column x of the result read source row 2y and column 2x. For
                    // example, with a source width of 8, y=1 and x=2 give index 1*2*8+2*2=20.
                    Color32 pix = pixels[y * 2 * texture.width + x * 2];
                    newPixels[y * result.width + x] = pix;
                }
            }

            result.SetPixels32(newPixels);

            return result;
        }
    }

}
