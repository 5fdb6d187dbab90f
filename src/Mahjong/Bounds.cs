/*
 * Holds one image definition: its name, source file, color key, size, X and Y, and the texture
 * loaded for it.
 */
using Microsoft.DirectX.Direct3D;

namespace Mahjong
{
    // スクリプトの画像定義（画像ファイルの中の矩形とテクスチャ）
    public class Bounds
    {
        public string Name;
        public string FileName;
        public int ColorKey;
        public int Width;
        public int Height;
        public int X;
        public int Y;
        public Texture Texture;
    }
}
