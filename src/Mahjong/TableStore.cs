/*
 * Both array fields share offset zero, so setting one also sets the other.
 */
using System.Runtime.InteropServices;

namespace Mahjong
{
	/// <summary>
	/// 向聴数計算テーブル（同じ配列をバイトと int の両方で見る）
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct TableStore
	{
		[FieldOffset(0)] public byte[] RawBytes;

		[FieldOffset(0)] public int[] Entries;
	}
}
