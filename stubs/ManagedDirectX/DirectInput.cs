// Managed DirectX 1.1 (Microsoft.DirectX.DirectInput) の代用品：キーボード装置を持たない。
// どのキーも押されていない状態を返す。
using System;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
    public static class SystemGuid
    {
        public static readonly Guid Keyboard = new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000");
    }

    public enum DeviceDataFormat { Keyboard = 1 }

    [Flags]
    public enum CooperativeLevelFlags { Foreground = 4, NonExclusive = 2 }

    /// <summary>
    /// Key has no members, unlike the real enum, which names each keyboard key.
    /// </summary>
    public enum Key { }

    public class KeyboardState
    {
        public bool this[Key key] { get { return false; } }
    }

    public class InputException : Exception
    {
    }

    public class InputLostException : InputException
    {
    }

    public class OtherApplicationHasPriorityException : InputException
    {
    }

    public class Device : IDisposable
    {
        public Device(Guid deviceGuid)
        {
        }

        public void SetDataFormat(DeviceDataFormat df)
        {
        }

        public void SetCooperativeLevel(Control parent, CooperativeLevelFlags flags)
        {
        }

        public void Acquire()
        {
        }

        public KeyboardState GetCurrentKeyboardState()
        {
            return new KeyboardState();
        }

        public void Dispose()
        {
        }
    }
}
