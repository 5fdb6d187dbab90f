/*
 * Wraps one Direct3D device created for a window control. CreateDevice must succeed before any
 * other call. Each frame runs BeginFrame, then drawing, then EndFrame, and SetCamera only replaces
 * the view transform. Release disposes the device and drops the reference.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace App.Audio
{
    // Direct3D の描画デバイス
    public class Renderer3D
    {
        private Device device;

        public Device Device { get { return this.device; } }

        //ウィンドウに描画デバイスを作る（フォームのスレッドで読み、描画スレッドで描くのでマルチスレッド）
        public bool CreateDevice(Control control, bool fullScreen, bool vSync)
        {
            // Only DirectXException is caught and turned into false, so on failure the device
            // field stays as it was.
            try
            {
                PresentParameters parameters = new PresentParameters();
                parameters.Windowed = !fullScreen;
                // Discard leaves the back buffer undefined after each Present, which is why
                // BeginFrame clears the target before every scene.
                parameters.SwapEffect = SwapEffect.Discard;
                this.device = new Device(0, DeviceType.Hardware, control,
                    CreateFlags.SoftwareVertexProcessing | CreateFlags.MultiThreaded, parameters);
                return true;
            }
            catch (DirectXException)
            {
                return false;
            }
        }

        //画面を消して描画を始める
        public void BeginFrame(Color color)
        {
            this.device.Clear(ClearFlags.Target, color, 1.0f, 0);
            this.device.BeginScene();
        }

        public void SetCamera(Vector3 position, Vector3 target)
        {
            this.device.Transform.View = Matrix.LookAtLH(position, target, new Vector3(0.0f, 1.0f, 0.0f));
        }

        //描画を終えて画面に出す
        public void EndFrame()
        {
            this.device.EndScene();
            this.device.Present();
        }

        //デバイスを解放する（二度呼ばれても良い）
        public void Release()
        {
            if (this.device != null)
            {
                this.device.Dispose();
                this.device = null;
            }
        }
    }
}
