/*
 * Shows a dice sprite that either stays on one face or, while rolling, jumps to a random face
 * about every 0.1 seconds until a set time has passed and then settles on the requested face.
 * Place and Roll set the face and the roll state, then have the tile images and layout update the
 * bounds and location that DrawSprite reads each frame. VariableReference is a Variable that
 * forwards every read and write to a global script variable. It looks that variable up by name the
 * first time it is needed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.AudioVideoPlayback;    //サウンド

namespace Mahjong
{
    //==========================================================
    //画面効果：サイコロの表示と転がし
    //==========================================================
    public class Die : DisplayBase
    {
        //----------------------------------------------------
        //フィールド変数宣言
        //----------------------------------------------------
        public int Face = 1;            //描画する種類
        /// <summary>
        /// Face to settle on when a roll ends, because Face is overwritten with random values while
        /// rolling.
        /// </summary>
        private int originalFace = 1;   //元の描画する種類
        /// <summary>
        /// Zero means no face has been shown yet, so the first random face is never bumped.
        /// </summary>
        private int previousFace;       //前回描画していた種類：同じ数値が連続しないようにする
        /// <summary>
        /// Zero means the die is not rolling. Any other value makes DrawSprite cycle faces.
        /// </summary>
        private float rollDuration;     //転がす持続時間
        private float switchTimer;      //種類切り替えの計測用
        /// <summary>
        /// Grows only when a face switch happens, so the roll length is counted in switch steps of
        /// just over 0.1 seconds.
        /// </summary>
        private float elapsedTime;      //持続時間計測用

        //----------------------------------------------------
        //コンストラクタ
        //----------------------------------------------------
        public Die( int id )
        {
            // The rectangles start at 10 by 10 at the origin until Place or Roll calls
            // UpdateBounds.
            displayId = id;
            bounds = new Rectangle( 0, 0, 10, 10 );
            displayArea = new Rectangle( 0, 0, 10, 10 );
        }

        //----------------------------------------------------
        //サイコロ配置
        //----------------------------------------------------
        public void Place( int face )
        {
            try
            {
                // Any current movement is stopped before the new face and position are set.
                StopMove();

                Face = face;
                // A zero duration makes DrawSprite show Face fixed. Unlike Roll, face is not
                // range-checked here.
                rollDuration = 0.0f;
                originalFace = face;
                previousFace = 0;
                switchTimer = 0.0f;
                elapsedTime = 0.0f;
                // Runs after Face is set, so the bounds are worked out for the new face, and
                // before LocateDie.
                Game.tileImages.UpdateBounds( this );
                location = Game.layout.LocateDie( this );
            }
            catch( Exception e )
            {
                // Logs the class and method name, then rethrows so the caller still sees the
                // failure.
                ErrorLog.Write( ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name );
                throw e;
            }
        }


        //----------------------------------------------------
        //初期化：再利用された時に、他の所から呼び出される
        //----------------------------------------------------
        public override void Reset()
        {
            base.Reset();

            // Clears only the roll state, so the die draws fixed. Face and originalFace keep their
            // values.
            previousFace = 0;
            rollDuration = 0.0f;
            switchTimer = 0.0f;
            elapsedTime = 0.0f;
        }

        //----------------------------------------------------
        //サイコロを転がす
        //----------------------------------------------------
        public void Roll( int face, float duration )
        {
            try
            {
                // Any face outside 1 to 6, such as 0 or 7, becomes 1.
                if( face < 1 || face > 6 ) { face = 1; }
                StopMove();

                Face = face;
                originalFace = face;
                previousFace = 0;
                // A duration of 0 behaves like Place. A negative one ends the roll at the first
                // switch, because elapsedTime then already exceeds it.
                rollDuration = duration;
                switchTimer = 0.0f;
                elapsedTime = 0.0f;
                Game.tileImages.UpdateBounds( this );
                location = Game.layout.LocateDie( this );
            }
            catch( Exception e )
            {
                ErrorLog.Write( ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name );
                throw e;
            }
        }

        //----------------------------------------------------
        //描画：動的画像
        //----------------------------------------------------
        //サイコロは、描画範囲を補正するので、
        //こちらで描画しています。
        public override void DrawSprite()
        {
            try
            {
                if( rollDuration != 0 )
                {
                    //持続時間の間、目を切り替える

                    switchTimer += Game.sceneManager.timer.deltaTime;

                    //0.1秒ごとに描画を切り替える
                    if( switchTimer > 0.1f )
                    {
                        elapsedTime += switchTimer;
                        switchTimer = 0.0f;
                        // Next(1, 7) gives 1 to 6. A repeat is bumped by one and wraps, so a
                        // previous 6 with a new 6 becomes 7 and then 1.
                        Face = Game.random.Next( 1, 7 );
                        if( Face == previousFace )
                        {
                            Face++;
                            if( Face > 6 ) { Face = 1; }
                        }
                        previousFace = Face;
                        // With duration 0.5 and switches of about 0.11 seconds, elapsedTime passes
                        // 0.5 on the fifth switch. The random face picked then is replaced by
                        // originalFace.
                        if( elapsedTime > rollDuration ) //切り替えの持続時間越えた
                        {
                            Face = originalFace;
                            rollDuration = 0.0f;
                        }

                        //切り替わるタイミングで描画範囲を補正
                        Game.tileImages.UpdateBounds( this );
                    }
                    Game.sceneManager.sprite.Draw( texture, bounds, new Vector3( 0.0f, 0.0f, 0.0f ), new Vector3( (float) location.X, (float) location.Y, 0.0f ), (int) tint );
                }
                else
                {
                    //目を固定して表示

                    Game.sceneManager.sprite.Draw( texture, bounds, new Vector3( 0.0f, 0.0f, 0.0f ), new Vector3( (float) location.X, (float) location.Y, 0.0f ), (int) tint );
                }
            }
            catch( Exception e )
            {
                ErrorLog.Write( ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name );
                throw e;
            }
        }
    }

    //==========================================================
    //表示データの中身：参照変数
    //==========================================================
    public class VariableReference : Variable
    {
        //フィールド変数宣言
        private string targetName;      //変数名
        /// <summary>
        /// Stays null until a lookup succeeds. A failed lookup is tried again on every later call.
        /// </summary>
        private Variable target;        //参照先登録用変数

        //コンストラクタ
        public VariableReference( string variableName )
        {
            // A fixed label that GetDisplayText puts before the target name.
            name = "参照変数";
            targetName = variableName;
        }

        //----------------------------------------------------
        //参照先データの取得設定
        //----------------------------------------------------
        private void ResolveTarget()       //参照先データの取得設定
        {
            // Caches the variable on the first call that finds it, so later calls skip the lookup.
            if( target == null ) { target = Game.scriptRunner.GetGlobalVariable( targetName ); }
        }

        //----------------------------------------------------
        //書き込み関数
        //----------------------------------------------------
        public override void Assign( Variable j )                //クラス用
        {
            ResolveTarget();
            // If the target name cannot be resolved, the write is silently dropped.
            if( target != null ) { target.Assign( j ); }
        }
        public override void Assign( int value )     //数値用
        {
            ResolveTarget();
            if( target != null ) { target.Assign( value ); }
        }
        public override void Assign( string value )  //文字列用
        {
            ResolveTarget();
            if( target != null ) { target.Assign( value ); }
        }

        //----------------------------------------------------
        //表示データを渡す
        //----------------------------------------------------
        public override int GetInt()        //数値を渡す
        {
            int m = 0;
            ResolveTarget();
            // Returns 0 when the target cannot be resolved.
            if( target != null ) { m = target.GetInt(); }
            return m;
        }
        public override string GetString()     //文字列を渡す
        {
            string m = "";
            ResolveTarget();
            // Returns an empty string when the target cannot be resolved.
            if( target != null ) { m = target.GetString(); }
            return m;
        }

        //----------------------------------------------------
        //その他の取得
        //----------------------------------------------------
        public override ValueKind GetKind()        //中身の種類を返す
        {
            // Reports Reference rather than the target's own kind, so callers can tell a reference
            // apart.
            return ValueKind.Reference;
        }

        public override string GetDisplayText()     //内容を文字列に変換
        {
            // Shows the label and the target name, not the target's value.
            string m = name + ":" + targetName;
            return m;
        }
    }
}
