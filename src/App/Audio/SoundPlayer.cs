/*
 * Plays numbered sound effects through DirectSound. Each number's WAV file is loaded into a buffer
 * the first time it is played, and that buffer is kept for later plays. The constructor binds the
 * device to the owner control, and every buffer is created on that device.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;

namespace App.Audio
{
    // 効果音（WAV）の再生。番号のファイルは Game.waveTable の表による
    public class SoundPlayer
    {
        private Device device;

        /// <summary>
        /// Holds one buffer per sound number. StopSound can only reach numbers that have been
        /// played at least once.
        /// </summary>
        private Dictionary<int, SecondaryBuffer> buffers = new Dictionary<int, SecondaryBuffer>();

        public SoundPlayer(Control owner)
        {
            this.device = new Device();
            this.device.SetCooperativeLevel(owner, CooperativeLevel.Normal);
        }

        public void PlaySound(int soundNo, bool loop)
        {
            if (soundNo < 0)
            {
                return;
            }
            SecondaryBuffer buffer;
            if (!this.buffers.TryGetValue(soundNo, out buffer))
            {
                // The file name comes from Game.waveTable for this number and is passed through
                // DebugLog.LocalPath.
                buffer = new SecondaryBuffer(Mahjong.DebugLog.LocalPath(Mahjong.Game.waveTable.GetFileName(soundNo)), this.device);
                this.buffers[soundNo] = buffer;
            }
            // A sound that is already playing is stopped and rewound, so a new request starts it
            // again from the beginning.
            buffer.Stop();
            buffer.SetCurrentPosition(0);
            if (loop)
            {
                buffer.Play(0, BufferPlayFlags.Looping);
            }
            else
            {
                buffer.Play(0, BufferPlayFlags.Default);
            }
        }

        public void StopSound(int soundNo)
        {
            SecondaryBuffer buffer;
            if (this.buffers.TryGetValue(soundNo, out buffer))
            {
                buffer.Stop();
            }
        }
    }
}
