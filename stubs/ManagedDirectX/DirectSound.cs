// Managed DirectX 1.1 (Microsoft.DirectX.DirectSound) の代用品：何も再生しない。
// 効果音バッファは本物と同じくファイルを開く（無いファイルは例外になる）が、音は出さない。
using System;
using System.IO;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel { Normal = 1 }

    [Flags]
    public enum BufferPlayFlags { Default = 0, Looping = 1 }

    public class Device : IDisposable
    {
        public Device()
        {
        }

        public void SetCooperativeLevel(Control owner, CooperativeLevel level)
        {
        }

        public void Dispose()
        {
        }
    }

    public class SecondaryBuffer : IDisposable
    {
        public SecondaryBuffer(string fileName, Device parent)
        {
            File.ReadAllBytes(fileName);
        }

        public void Play(int priority, BufferPlayFlags flags)
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// The stub ignores the position, while the real call moves the buffer's play cursor to it.
        /// </summary>
        public void SetCurrentPosition(int newPosition)
        {
        }

        public void Dispose()
        {
        }
    }
}
