/*
 * Keeps one texture per pair of file name and color key in a static dictionary, which is locked
 * during lookup and load. Any cached texture that has been disposed is loaded again.
 */
using System.Collections.Generic;
using Microsoft.DirectX.Direct3D;

namespace Mahjong
{
    // 画像ファイルからテクスチャを作る（同じファイルは一度だけ読む。解放されたものは読み直す）
    public class TextureCache
    {
        private static Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public static Texture LoadTexture(string fileName, int colorKey)
        {
            // The color key is part of the key, so one file loaded with two color keys gives two
            // textures.
            string key = fileName + "," + colorKey;
            lock (textures)
            {
                Texture texture;
                if (!textures.TryGetValue(key, out texture) || texture.Disposed)
                {
                    texture = TextureLoader.FromFile(Game.directDevice.Device, DebugLog.LocalPath(fileName), 0, 0, 1,
                        Usage.None, Format.Unknown, Pool.Managed, Filter.None, Filter.None, colorKey);
                    textures[key] = texture;
                }
                return texture;
            }
        }
    }
}
