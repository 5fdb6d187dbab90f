/*
 * Shows a character's effect image as a sprite, copying its texture, source rectangle, display
 * area and screen position at initialization, and draws it only while it is made visible.
 */
using System;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace Mahjong
{
	// 画像表示
	public class ImageWidget : DisplayBase
	{
		public Character Image;
		private bool isVisible;
		///////////////////////////////////////////////////////////////////////////////
		public ImageWidget(int id, TileCodes.CardData card)
		{
			Character character = Game.config.GetById(card);
			Initialize(id, character);
			// Both constructors start the widget hidden, so SetVisible must be called before
			// anything is drawn.
			isVisible = false;
		}
		public ImageWidget(int id, Character character)
		{
			Initialize(id, character);
			isVisible = false;
		}
		public void Initialize(int id, Character character)
		{
			try
			{
				StopMove();
				// テクスチャ
				Image = character;
				// The character's values are read once here, and the depth id is set to id + 1.
				texture = character.EffectTexture;
				// サイズ
				bounds = character.EffectRect;
				// 相対座標
				displayArea = character.MainRectCopy;
				// 絶対座標
				location = character.EffectOrigin;
				// 深度
				displayId = 1 + id;
			}
			catch(Exception ex)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		// 表示制御
		public void SetVisible(bool visible)
		{
			// テクスチャ存在
			if(null != Image.EffectTexture)
			{
				// Visibility can be switched on only when the character has an effect texture;
				// otherwise it is forced off.
				isVisible = visible;
				return;
			}
			isVisible = false;
		}
		public override void DrawSprite()
		{
			try
			{
				if(isVisible)
				{
					// 直接座標を渡して合成高速化
					Game.sceneManager.sprite.Draw(texture, bounds, new Microsoft.DirectX.Vector3(0f, 0f, 0f),
						new Microsoft.DirectX.Vector3(location.X, location.Y, 0f), (int)tint);
				}
			}
			catch(Exception ex)
			{
				ErrorLog.Write(ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
		// 画像が描画方法に直接書いてあるのでテキストはなし
	}
}
