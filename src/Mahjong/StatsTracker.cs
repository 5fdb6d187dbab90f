/*
 * Creates one bold font per size entry on the shared device, and GetFont picks a font by its
 * TextStyle number.
 */
using Microsoft.DirectX.Direct3D;

namespace Mahjong
{
    // 文字表示用のフォント（TextStyle ごとに一つ）
    public class StatsTracker
    {
        //TextStyle の順の文字の大きさ
        private static int[] sizes = { 12, 9, 10, 12, 14, 16, 20, 12, 12, 11, 10 };

        private Font[] fonts;

        //フォントを作る（描画デバイスを作った後に呼ぶ）
        public void CreateFonts()
        {
            this.fonts = new Font[sizes.Length];
            for (int i = 0; i < sizes.Length; i++)
            {
                System.Drawing.Font font = new System.Drawing.Font("ＭＳ ゴシック", sizes[i], System.Drawing.FontStyle.Bold);
                this.fonts[i] = new Font(Game.directDevice.Device, font);
            }
        }

        public Font GetFont(TextStyle style)
        {
            // The style number indexes the size table, so it must be below 11; for example, 6 maps
            // to size 20.
            return this.fonts[(int)style];
        }
    }
}
