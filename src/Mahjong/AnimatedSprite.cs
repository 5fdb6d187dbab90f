/*
 * Draws one texture rectangle as a positioned sprite. Show stops any current movement, stores the
 * start delay in progress and the image offset in origin, registers the sprite with
 * Game.tileImages and then asks Game.layout for its screen location. DrawSprite later blits bounds
 * at that location, using tint as the color. Show, DrawSprite and Describe log a failure to
 * ErrorLog with the instance text and method name, then rethrow it.
 */
namespace Mahjong {
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	
	using System;
	using System.Reflection;

	public class AnimatedSprite : DisplayBase {
		public AnimatedSprite(int id) {
			displayId = id;
		}

		// 普通表示
		public void Show() {
			Show(0.0f);
		}

		public void Show(float delay) {
			Show(delay, 0, 0);
		}

		// 画像ずらし
		public void Show(float delay, int offsetX, int offsetY) {
			try {
				StopMove();
				progress = delay;
				origin.X = offsetX;
				origin.Y = offsetY;
				Game.tileImages.Register(this);
				location = Game.layout.LocateAnchor(this);
			} catch (Exception ex) {
				ErrorLog.Write(ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		public override void DrawSprite() {
			try {
				Game.sceneManager.sprite.Draw(texture, bounds, new Vector3(0f, 0f, 0f), new Vector3(location.X, location.Y, 0f), (int)tint);
			} catch (Exception ex) {
				ErrorLog.Write(ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		public override void Describe() {
			try {
				string text = "----アイテム";
				Game.logger.LogStatus(text);
				base.Describe();
			} catch (Exception ex) {
				ErrorLog.Write(ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}
	}
}
