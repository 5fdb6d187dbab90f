/*
 * Turns the horizontal offset between two DirectX vectors into a heading and ignores Y. SlopeAngle
 * gives radians measured from the +Z axis toward +X. DirectionAngle converts that to degrees.
 * SnapToQuarterTurn wraps the degrees into 0–360 and rounds them to 0, 90, 180 or 270.
 */
using System;
using System.Windows.Forms;

namespace App.Audio
{
	/// <summary>
	/// 計算用
	/// </summary>
	public partial class AngleMath
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AngleMath()
		{
		
		}
		/// <summary>
		/// ２点の差から角度をラジアンの値として返す
		/// </summary>
		/// <param name="point"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		public static float SlopeAngle(Microsoft.DirectX.Vector3 point, Microsoft.DirectX.Vector3 origin)
		{
			float angle;
			Microsoft.DirectX.Vector3 difference;

			difference = Microsoft.DirectX.Vector3.Subtract(point, origin);

			// ラジアンを求める処理
			if(difference.X>0){
				// For X > 0 the result lies in (0, π). An offset of (1, 0, 1) gives −π/4 + π/2 =
				// π/4, and (1, 0, 0) gives π/2.
				angle = (float)(-Math.Atan( difference.Z / difference.X) + Math.PI/2);
			}else if(difference.X<0){
				// For X < 0 the result lies in (−π, 0). An offset of (−1, 0, 0) gives −π/2, which
				// SnapToQuarterTurn later wraps to 270.
				angle = (float)(-Math.Atan( difference.Z / difference.X) - Math.PI/2);
			}else {
				// A zero X never reaches the Z/X division. Straight −Z gives π; +Z or a zero
				// offset gives 0.
				angle = (difference.Z<0) ? (float)Math.PI : 0f;
			}
			return(angle);
		}

		/// <summary>
		/// ２点の差から角度を度の値として返す
		/// </summary>
		public static float DirectionAngle(Microsoft.DirectX.Vector3 point, Microsoft.DirectX.Vector3 origin)
		{
			return (float)(SlopeAngle(point, origin) * 180 / Math.PI);
		}

		/// <summary>
		/// ２点間の角度を９０度単位に丸めて返す
		/// </summary>
		/// <param name="point"></param>
		/// <param name="origin"></param>
		/// <returns></returns>
		public static float SnapToQuarterTurn(Microsoft.DirectX.Vector3 point, Microsoft.DirectX.Vector3 origin)
		{
			float degrees;
			degrees = AngleMath.DirectionAngle(point, origin);
			// DirectionAngle yields values above −180 up to 180, so negatives are shifted up by
			// 360. At the cut points, 45 is not below 45 and snaps to 90.
			if (degrees<0){degrees=360+degrees;}
			if (degrees>=360){degrees=degrees-360;}

				 if (degrees<45){	return(0f);
			}else if(degrees<135){
				return(90f);
			}else if(degrees<225){
				return(180f);
			}else if(degrees<315){
				return(270f);
			}else {
				return(0);
			}

		}

	
	}
}
