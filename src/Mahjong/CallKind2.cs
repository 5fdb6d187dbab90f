/*
 * Effect kinds carry explicit values that jump from Riichi at 3 to Ron at 6.
 */
namespace Mahjong
{
	/// <summary>
	/// 鳴き・和了の演出の種類（CallEffectScene）
	/// </summary>
	public enum CallKind2
	{
		None = 0,
		Chi = 1,
		Pon = 2,
		Riichi = 3,
		Ron = 6,
		Kan = 7,
		Tsumo = 8,
	}
}
