// Managed DirectX 1.1 (Microsoft.DirectX.Direct3D) の代用品：何も描画しない。
// テクスチャは本物と同じくファイルを開く（無いファイルは例外になる）が、画面には何も出さない。
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware = 1 }

    [Flags]
    public enum CreateFlags { SoftwareVertexProcessing = 32, MultiThreaded = 4 }

    public enum SwapEffect { Discard = 1 }

    [Flags]
    public enum ClearFlags { Target = 1 }

    public enum Usage { None = 0 }

    public enum Format { Unknown = 0 }

    public enum Pool { Managed = 1 }

    public enum Filter { None = 1 }

    public enum SpriteFlags { None = 0 }

    [Flags]
    public enum DrawTextFormat { Left = 0, Center = 1, Right = 2, VerticalCenter = 4 }

    public class PresentParameters
    {
        public bool Windowed;
        public SwapEffect SwapEffect;
    }

    public class Transforms
    {
        public Matrix View;
    }

    public class Device : IDisposable
    {
        private Transforms transform = new Transforms();
        private bool inScene;

        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, PresentParameters presentationParameters)
        {
            if (renderWindow == null)
            {
                throw new DirectXException("renderWindow");
            }
        }

        public Transforms Transform { get { return this.transform; } }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
        }

        public void BeginScene()
        {
            this.inScene = true;
        }

        public void EndScene()
        {
            this.inScene = false;
        }

        public void Present()
        {
            if (this.inScene)
            {
                throw new DirectXException("Present inside BeginScene/EndScene");
            }
        }

        public void Dispose()
        {
        }
    }

    public class Texture : IDisposable
    {
        private bool disposed;

        internal Texture()
        {
        }

        public bool Disposed { get { return this.disposed; } }

        public void Dispose()
        {
            this.disposed = true;
        }
    }

    public sealed class TextureLoader
    {
        //本物と同様にファイルを読む（存在しない場合は FileNotFoundException）
        public static Texture FromFile(Device device, string srcFile, int width, int height, int mipLevels, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            using (FileStream stream = File.OpenRead(srcFile))
            {
                using (Image image = Image.FromStream(stream))
                {
                    // The decoded image is thrown away, and the size, format, pool, filter and
                    // color-key arguments are all ignored. The real loader builds a texture from
                    // the file's pixels.
                    return new Texture();
                }
            }
        }
    }

    public class Font : IDisposable
    {
        private System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font)
        {
            this.font = font;
        }

        //描画はしない。描いたはずの文字列の高さを返す
        public int DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            // Any non-empty text gives one line of font height, whatever its line breaks or the
            // rectangle's width. The real DrawText returns the height of the text as laid out.
            return string.IsNullOrEmpty(text) ? 0 : this.font.Height;
        }

        public void Dispose()
        {
        }
    }

    public class Sprite : IDisposable
    {
        private bool begun;

        public Sprite(Device device)
        {
        }

        public void Begin(SpriteFlags flags)
        {
            this.begun = true;
        }

        public void Draw(Texture srcTexture, Rectangle srcRectangle, Vector3 center, Vector3 position, int color)
        {
            if (!this.begun)
            {
                throw new DirectXException("Sprite.Draw outside Begin/End");
            }
        }

        public void End()
        {
            this.begun = false;
        }

        public void Dispose()
        {
        }
    }
}
