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
		/// <param name="dmXY"></param>
		/// <param name="dmWk"></param>
		/// <returns></returns>
		public static float SlopeAngle(Microsoft.DirectX.Vector3 dmXY, Microsoft.DirectX.Vector3 dmWk)
		{
			float flRt;
			Microsoft.DirectX.Vector3 dmCalc;

			dmCalc = Microsoft.DirectX.Vector3.Subtract(dmXY, dmWk);

			// ラジアンを求める処理
			if(dmCalc.X>0){
				flRt = (float)(-Math.Atan( dmCalc.Z / dmCalc.X) + Math.PI/2);
			}else if(dmCalc.X<0){
				flRt = (float)(-Math.Atan( dmCalc.Z / dmCalc.X) - Math.PI/2);
			}else {
				flRt = (dmCalc.Z<0) ? (float)Math.PI : 0f;
			}
			return(flRt);
		}

		/// <summary>
		/// ２点の差から角度を度の値として返す
		/// </summary>
		public static float DirectionAngle(Microsoft.DirectX.Vector3 dmXY, Microsoft.DirectX.Vector3 dmWk)
		{
			return (float)(SlopeAngle(dmXY, dmWk) * 180 / Math.PI);
		}

		/// <summary>
		/// ２点間の角度を９０度単位に丸めて返す
		/// </summary>
		/// <param name="dmXY"></param>
		/// <param name="dmWk"></param>
		/// <returns></returns>
		public static float SnapToQuarterTurn(Microsoft.DirectX.Vector3 dmXY, Microsoft.DirectX.Vector3 dmWk)
		{
			float flWk;
			flWk = AngleMath.DirectionAngle(dmXY, dmWk);
			if (flWk<0){flWk=360+flWk;}
			if (flWk>=360){flWk=flWk-360;}

				 if (flWk<45){	return(0f);
			}else if(flWk<135){
				return(90f);
			}else if(flWk<225){
				return(180f);
			}else if(flWk<315){
				return(270f);
			}else {
				return(0);
			}

		}

	
	}
}
