/*
 * Draws one still 2D image: a source rectangle (bounds) cut from a texture and placed at location
 * by the scene's sprite batcher, with displayId as its order value. It can be built empty, from an
 * explicit texture with its rectangles, or from a config entry, and Reset returns it to the empty
 * state. SetSourceRect and SetOffset change the cut and the position between frames.
 */
using System;
using System.Text;

namespace Mahjong
{
    /// <summary>
    /// テクスチャと描画位置で見た目を作るだけの単体２D状日用画像（アニメーション無し）
    /// 画像は回転時点。指定コマだけ使用する（使用範囲はマスク座標）。
    /// </summary>
    public class CharacterSprite : DisplayBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nOrder">プライオリティ</param>
        public CharacterSprite(int nOrder) 
        {
            // Defaults to a 50×50 source at the origin with no texture, so DrawSprite draws
            // nothing until a texture is given.
            StopMove();
            displayId = nOrder;
            bounds = new System.Drawing.Rectangle(0, 0, 50, 50);
            displayArea = new System.Drawing.Rectangle(0, 0, 50, 50);
            location.X = 0;
            location.Y = 0;
            texture = null;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nOrder">プライオリティ</param>
        /// <param name="imgTexture">テクスチャ参照</param>
        /// <param name="rectPos">表示矩形</param>
        /// <param name="pointPos">座標</param>
        public CharacterSprite(int nOrder, 
            Microsoft.DirectX.Direct3D.Texture imgTexture,
            System.Drawing.Rectangle rectPos,
            System.Drawing.Point pointPos) 
        {
            StopMove();
            displayId = nOrder;
            bounds = new System.Drawing.Rectangle(rectPos.X,rectPos.Y,
                rectPos.Width,rectPos.Height);
            // Rectangle is a value type, so displayArea holds its own copy equal to bounds.
            displayArea = bounds;
            location.X = pointPos.X;
            location.Y = pointPos.Y;
            texture = imgTexture;
        }

        /// <summary>
        /// 設定ファイルから生成する
        /// </summary>
        /// <param name="nOrder">プライオリティ</param>
        /// <param name="paramSrc">設定</param>
        public CharacterSprite(int nOrder, ParameterSet paramSrc) 
        {
            try
            {
                // Outside the Running state the constructor returns before any field is set,
                // leaving texture null so the sprite draws nothing.
                if (Game.sceneManager.State != GamePhase.Running)
                {
                    return;
                }
                StopMove();
                //大きさ
                bounds = new System.Drawing.Rectangle(0, 0, 
                    paramSrc.GetInt(ConfigField.SourceWidth), paramSrc.GetInt(ConfigField.SourceHeight));
                // Source size and display size come from different fields, and only bounds is
                // passed to the draw call.
                displayArea = new System.Drawing.Rectangle(0, 0, 
                    paramSrc.GetInt(ConfigField.Width), paramSrc.GetInt(ConfigField.Height));
                location.X = paramSrc.GetInt(ConfigField.X);
                location.Y = paramSrc.GetInt(ConfigField.Y);
                displayId = nOrder;
                texture = TextureCache.LoadTexture(paramSrc.GetString(ConfigField.TextureFile), paramSrc.GetInt(ConfigField.TextureIndex));
            }
            catch (Exception e)
            {
                ErrorLog.Write(base.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw e;
            }
        }

        /// <summary>
        /// パラメータを初期化する
        /// </summary>
        public void Reset(int nOrder)
        {
            // Returns to the same state as the single-argument constructor, with a new order
            // value.
            StopMove();
            bounds = new System.Drawing.Rectangle(0, 0, 50, 50);
            displayArea = new System.Drawing.Rectangle(0, 0, 50, 50);
            location.X = 0;
            location.Y = 0;
            displayId = nOrder;
            texture = null;
        }
        /// <summary>   
        /// 指定コマだけ使用する（使用範囲はマスク座標）
        /// </summary>
        /// <param name="nX">X</param>
        /// <param name="nY">Y</param>
        /// <param name="nW">幅</param>
        /// <param name="nH">Height</param>
        public void SetSourceRect(int nX,int nY,int nW,int nH)
        {
            // Changes only the cut from the texture; displayArea is left as it was.
            bounds.X = nX;
            bounds.Y = nY;
            bounds.Width = nW;
            bounds.Height = nH;
        }
        /// <summary>
        /// 座標の移動
        /// </summary>
        /// <param name="nX">X</param>
        /// <param name="nY">Y</param>
        public void SetOffset(int nX, int nY)
        {
            location.X = nX;
            location.Y = nY;
        }
        public override void DrawSprite()
        {
            try
            {
                // With no texture the draw is skipped silently.
                if (texture != null)
                {
                    // The zero centre vector places the rectangle's top-left corner at location,
                    // and tint is passed as the colour argument.
                    Game.sceneManager.sprite.Draw(texture, bounds,
                        new Microsoft.DirectX.Vector3(0f, 0f, 0f),
                        new Microsoft.DirectX.Vector3(location.X, location.Y, 0f), (int)tint);
                }
            }
            catch (Exception e)
            {
                ErrorLog.Write(base.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw e;
            }
        }
    }
}
