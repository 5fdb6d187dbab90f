/*
 * Runs the render loop and decides which widgets are on screen. ChangeScene fills up to six layer
 * fields, primary through senary, for the requested scene and raises four request flags that
 * TakeFlag reads and clears. Render, called from the background loop that Start launches, updates
 * the layers from senary down and draws them from primary up. One lock guards the layers, the
 * flags and the saved copies, so a scene change from another thread waits for the frame in
 * progress. Create must come before LoadScenes and InitScenes, which use the scenes it builds.
 * Start must follow InitScenes, because InitScenes ends by setting the state to Idle.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Mahjong;
using App.Audio;

namespace Mahjong
{
    public partial class SceneManager
    {
        //【クラス構造定義】
        private object syncRoot = new object();

        private Thread thread;

        /// <summary>
        /// There is one flag per index, 0 to 3. ChangeScene sets all four, and each TakeFlag call
        /// returns one flag and clears it, so each index reports a given change once.
        /// </summary>
        private bool[] requests = new bool[4];

        private ExitCode currentScene;

        private ExitCode previousScene;

        /// <summary>
        /// ChangeScene clears this and IsReady returns it.
        /// </summary>
        private bool ready = true;

        /// <summary>
        /// Running keeps RunLoop going. Suspend moves Running to Stopping, and the loop's exit sets
        /// Idle.
        /// </summary>
        private GamePhase state = GamePhase.Idle;

        private ResultScene startScene;

        private LoadingScene loadingScene;

        private MainMenuScene mainMenuScene;

        private bool paused = false;

        public MenuScene menuScene;

        private Stopwatch stopwatch = new Stopwatch();

        private double elapsed = 0.0;

        /// <summary>
        /// Multiplied into frameTime; at 1.0 the widgets receive real elapsed seconds.
        /// </summary>
        private double speed = 1.0;

        private double frameTime;

        /// <summary>
        /// Layers in draw order: primary is drawn first and senary last, so later layers appear
        /// over earlier ones.
        /// </summary>
        public Widget primary;

        public Widget secondary;

        public Widget tertiary;

        public Widget quaternary;

        public Widget quinary;

        public Widget senary;

        public CharacterSprite titleSprite;

        public CharacterSprite loadingSprite;

        private KeyboardInput keyboard;

        private float rotation = 0f;

        private GameData.SlotKind slotKind;

        /// <summary>
        /// The camera sits 1000 units back on the z axis looking at the origin, and Render applies
        /// it every frame.
        /// </summary>
        private Vector3 cameraPosition = new Vector3(0f, 0f, -1000f);

        private Vector3 cameraTarget = new Vector3(0f, 0f, 0f);

        public Sprite sprite;

        /// <summary>
        /// PushScene keeps these copies for PopScene. There is only one level, so a second push
        /// overwrites them.
        /// </summary>
        private Widget savedPrimary;

        private Widget savedSecondary;

        private Widget savedTertiary;

        private Widget savedQuaternary;

        /// <summary>
        /// SaveActive stores enabled states here. These are separate from the test fields used by
        /// SaveStates, so the two save pairs do not overwrite each other.
        /// </summary>
        private bool swapPrimaryEnabled = false;

        private bool swapSecondaryEnabled = false;

        private bool swapTertiaryEnabled = false;

        private bool testPrimaryEnabled = false;

        private bool testSecondaryEnabled = false;

        private bool testTertiaryEnabled = false;

        private bool testQuaternaryEnabled = false;

        private bool testQuinaryEnabled = false;

        /// <summary>
        /// Any outside caller can write this, and any value other than Running ends RunLoop after
        /// its current frame.
        /// </summary>
        public GamePhase State { get { return this.state; } set { this.state = value; } }

        /// <summary>
        /// Ticked once per loop iteration; DisplayBase moves also read its deltaTime.
        /// </summary>
        public FrameTimer timer = new FrameTimer();

        public SceneManager()
        {
        }

        //【プロパティ】
        //全シーン共通：シーン.
        public ExitCode Scene { get { return this.currentScene; } }

        //【初期化＆終了処理】
        //初期化＆終了処理
        public void Create(Control control)
        {
            // Builds the fixed scenes, the Direct3D device on the given control and the shared
            // Sprite, all of which Render, DisposeResources, InitScenes and ChangeScene depend on.
            // A false return from CreateDevice becomes an exception, which is logged and rethrown.
            try {
                this.startScene = new ResultScene();
                this.loadingScene = new LoadingScene();
                this.mainMenuScene = new MainMenuScene();
                this.menuScene = new MenuScene();

                if (Game.directDevice.CreateDevice(control, false, false) == false) {
                    throw new System.Exception("例外発信、cyb_3D.Create()の初期化がエラーです。");
                }

                this.keyboard = new KeyboardInput(Game.mainForm);
                sprite = new Sprite(Game.directDevice.Device);
            } catch (System.Exception ex) {
                ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
        }

        //全シーン共通：読込処理
        public void LoadScenes()
        {
            // Loads resources for the match widgets, the main menu and the menu, then resets the
            // script runtime. Game.Initialize and Create must both have run first.
            Game.tableInputScene.OnLoad();
            Game.callEffectScene.OnLoad();
            Game.choiceMenuScreen.OnLoad();
            Game.actionScene.OnLoad();
            this.mainMenuScene.OnLoad();
            this.menuScene.OnLoad();
            Game.scriptRuntime.ResetAll();
        }

        //アプリケーション起動時の初期化処理
        public void InitScenes()
        {
            //描画シーンの初期化
            previousScene = ExitCode.None;
            currentScene = ExitCode.None;
            requests[0] = false;
            requests[1] = false;
            requests[2] = false;
            requests[3] = false;
            // State is set to Running here and back to Idle before returning, so Start must be
            // called afterward to launch the loop.
            state = GamePhase.Running;
            ParameterSet parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\タイトル02.png,幅=792,縦=541,横=792,縦=541,X=0,Y=0,タイトル");
            titleSprite = new CharacterSprite(parameters.GetInt(ConfigField.Id), parameters);
            parameters = new ParameterSet("#読込中,0x0000FFFF,Image\\読込中.png,幅=372,縦=38,横=500,縦=50,X=390,Y=20,読込中");
            // The loading sprite takes the id parsed from its parameters plus one, while the title
            // sprite uses its parsed id unchanged.
            loadingSprite = new CharacterSprite(1 + parameters.GetInt(ConfigField.Id), parameters);
            startScene.Reset();
            state = GamePhase.Idle;
            // The Start scene is requested through the view controller instead of being switched
            // to directly here.
            Game.viewController.RequestScene(ExitCode.Start);
        }

        public void ResetScenes()
        {
            mainMenuScene.Reset();
        }

        protected void DisposeResources(bool disposing)
        {


            // Needs Create to have run, since the sprite is made there.
            sprite.Dispose();
        }

        public void ChangeScene(ExitCode scene)
        {
            // Asking for the scene that is already current does nothing: no flags are raised, no
            // layers are cleared and no Show calls are made.
            if (this.currentScene != scene) {

                object lockObject;
                lockObject = this.syncRoot;
                System.Threading.Monitor.Enter(lockObject);
                try {
                    this.previousScene = this.currentScene;
                    this.ready = false;
                    this.currentScene = scene;
                    this.requests[0] = true;
                    this.requests[1] = true;
                    this.requests[2] = true;
                    this.requests[3] = true;
                    // All six layers are cleared first, so a scene not listed below, such as None,
                    // leaves every layer empty and Render draws only the cleared frame.
                    primary = null;
                    secondary = null;
                    tertiary = null;
                    quaternary = null;
                    quinary = null;
                    senary = null;

                    switch (this.currentScene) {
                        case ExitCode.Start:
                            primary = startScene;
                            break;
                        case ExitCode.Loading:
                            primary = loadingScene;
                            break;
                        case ExitCode.MainMenu:
                            // Only this case resets HideTable to false; while HideTable is true,
                            // Render skips a primary layer that is the table input scene.
                            Game.viewController.HideTable = false;
                            primary = mainMenuScene;
                            primary.SetEnabled(true);
                            break;
                        case ExitCode.Menu:
                            primary = menuScene;
                            primary.SetEnabled(true);
                            break;
                        case ExitCode.Script:
                            // The script scenes share one layout: three script slots below and the
                            // main slot on top as quaternary, which is the only one enabled.
                            // ScriptSecond, ScriptThird and ScriptFourth repeat this layout.
                            primary = Game.scriptRuntime.Slots[0];
                            secondary = Game.scriptRuntime.Slots[1];
                            tertiary = Game.scriptRuntime.Slots[2];
                            quaternary = Game.scriptRuntime.MainSlot;
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.ScriptOverlay:
                            // Only the main script slot is shown, and the three lower layers stay
                            // empty.
                            quaternary = Game.scriptRuntime.MainSlot;
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.TeamSelect:
                            primary = Game.teamSelectScreen;
                            secondary = Game.sampleImageScene;
                            // Each selection screen uses sampleImageScene as its second layer,
                            // seated East here, South for character select and West for free
                            // battle.
                            Game.sampleImageScene.SetSeat(Seat.East);
                            primary.SetEnabled(true);
                            break;
                        case ExitCode.CharacterSelect:
                            primary = Game.characterSelectScreen;
                            secondary = Game.sampleImageScene;
                            Game.sampleImageScene.SetSeat(Seat.South);
                            primary.SetEnabled(true);
                            break;
                        case ExitCode.FreeBattle:
                            primary = Game.freeBattleScene;
                            secondary = Game.sampleImageScene;
                            Game.sampleImageScene.SetSeat(Seat.West);
                            primary.SetEnabled(true);
                            break;
                        case ExitCode.Match:
                            // The three match scenes use the same four layers. Only the table
                            // input and action layers are enabled here; call effects and the
                            // choice menu are shown but keep their own enabled state.
                            primary = Game.tableInputScene;
                            secondary = Game.callEffectScene;
                            tertiary = Game.choiceMenuScreen;
                            quaternary = Game.actionScene;
                            primary.SetEnabled(true);
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.FreeMatch:
                            primary = Game.tableInputScene;
                            secondary = Game.callEffectScene;
                            tertiary = Game.choiceMenuScreen;
                            quaternary = Game.actionScene;
                            primary.SetEnabled(true);
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.TeamMatch:
                            primary = Game.tableInputScene;
                            secondary = Game.callEffectScene;
                            tertiary = Game.choiceMenuScreen;
                            quaternary = Game.actionScene;
                            primary.SetEnabled(true);
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.ScriptSecond:
                            primary = Game.scriptRuntime.Slots[0];
                            secondary = Game.scriptRuntime.Slots[1];
                            tertiary = Game.scriptRuntime.Slots[2];
                            quaternary = Game.scriptRuntime.MainSlot;
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.ScriptThird:
                            primary = Game.scriptRuntime.Slots[0];
                            secondary = Game.scriptRuntime.Slots[1];
                            tertiary = Game.scriptRuntime.Slots[2];
                            quaternary = Game.scriptRuntime.MainSlot;
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.ScriptFourth:
                            primary = Game.scriptRuntime.Slots[0];
                            secondary = Game.scriptRuntime.Slots[1];
                            tertiary = Game.scriptRuntime.Slots[2];
                            quaternary = Game.scriptRuntime.MainSlot;
                            quaternary.SetEnabled(true);
                            break;
                        case ExitCode.GameOver:
                            primary = Game.resultScene;
                            break;
                    }

                    // After the switch, Show runs on each non-null layer from primary to quinary;
                    // senary gets no Show call.
                    if (primary != null) {
                        primary.Show();
                    }

                    if (secondary != null) {
                        secondary.Show();
                    }

                    if (tertiary != null) {
                        tertiary.Show();
                    }

                    if (quaternary != null) {
                        quaternary.Show();
                    }

                    if (quinary != null) {
                        quinary.Show();
                    }
                } finally {
                    System.Threading.Monitor.Exit(lockObject);
                }
            }
        }

        //再描画リクエスト確認
        //表示対象のシーン要求フラグを取得する。
        public bool TakeFlag(int index)
        {
            // The read and the clear happen under the lock, so two callers can never both see true
            // for one change. The index must be 0 to 3, or the array access throws.
            bool result;
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                result = this.requests[index];
                this.requests[index] = false;
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
            return result;
        }

        public bool IsReady()
        {
            return this.ready;
        }

        public bool Paused { get { return this.paused; } set { this.paused = value; } }

        /// <summary>
        /// Toggles only the first four layers; quinary and senary are left alone.
        /// </summary>
        public void ToggleScenes()
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                if (primary != null) {
                    primary.Toggle();
                }

                if (secondary != null) {
                    secondary.Toggle();
                }

                if (tertiary != null) {
                    tertiary.Toggle();
                }

                if (quaternary != null) {
                    quaternary.Toggle();
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }

            return;
        }

        //牌効果テスト 表示を一時的に入れ替え
        public void PushScene(Widget scene)
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                // Quinary and senary are neither saved nor cleared, so they keep drawing over the
                // pushed scene.
                this.savedPrimary = this.primary;
                this.savedSecondary = this.secondary;
                this.savedTertiary = this.tertiary;
                this.savedQuaternary = this.quaternary;
                this.primary = scene;
                this.secondary = null;
                this.tertiary = null;
                this.quaternary = null;
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        //牌効果テスト 表示を元に戻す
        public void PopScene()
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                // If PushScene has not been called, the saved fields are null, and this blanks the
                // first four layers.
                this.primary = this.savedPrimary;
                this.secondary = this.savedSecondary;
                this.tertiary = this.savedTertiary;
                this.quaternary = this.savedQuaternary;
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        //牌効果テスト 一時的にシーン要求を停止して保存する
        public void SaveActive()
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                // Saves and disables only the first three layers; SaveStates covers five.
                if (this.primary != null) {
                    this.swapPrimaryEnabled = this.primary.IsEnabled();
                    this.primary.SetEnabled(false);
                }

                if (this.secondary != null) {
                    this.swapSecondaryEnabled = this.secondary.IsEnabled();
                    this.secondary.SetEnabled(false);
                }

                if (this.tertiary != null) {
                    this.swapTertiaryEnabled = this.tertiary.IsEnabled();
                    this.tertiary.SetEnabled(false);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        //牌効果テスト　保存してある状態を再現する
        public void RestoreActive()
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                // Restores into whichever widgets hold the layers now. If ChangeScene has run
                // since SaveActive, the saved flags land on the new scene's widgets.
                if (this.primary != null) {
                    this.primary.SetEnabled(this.swapPrimaryEnabled);
                }

                if (this.secondary != null) {
                    this.secondary.SetEnabled(this.swapSecondaryEnabled);
                }

                if (this.tertiary != null) {
                    this.tertiary.SetEnabled(this.swapTertiaryEnabled);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }


        //テスト表示用　　一時的にシーン要求を停止して保存する
        public void SaveStates()
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                // Follows the same pattern as SaveActive over five layers, using its own fields.
                // Both pairs can be active at once if they are undone in reverse order; otherwise
                // RestoreStates would re-disable layers that RestoreActive had just restored.
                if (this.primary != null) {
                    this.testPrimaryEnabled = this.primary.IsEnabled();
                    this.primary.SetEnabled(false);
                }

                if (this.secondary != null) {
                    this.testSecondaryEnabled = this.secondary.IsEnabled();
                    this.secondary.SetEnabled(false);
                }

                if (this.tertiary != null) {
                    this.testTertiaryEnabled = this.tertiary.IsEnabled();
                    this.tertiary.SetEnabled(false);
                }

                if (this.quaternary != null) {
                    this.testQuaternaryEnabled = this.quaternary.IsEnabled();
                    this.quaternary.SetEnabled(false);
                }

                if (this.quinary != null) {
                    this.testQuinaryEnabled = this.quinary.IsEnabled();
                    this.quinary.SetEnabled(false);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        //テスト表示用　　保存してある状態を再現する
        public void RestoreStates()
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                if (this.primary != null) {
                    this.primary.SetEnabled(this.testPrimaryEnabled);
                }

                if (this.secondary != null) {
                    this.secondary.SetEnabled(this.testSecondaryEnabled);
                }

                if (this.tertiary != null) {
                    this.tertiary.SetEnabled(this.testTertiaryEnabled);
                }

                if (this.quaternary != null) {
                    this.quaternary.SetEnabled(this.testQuaternaryEnabled);
                }

                if (this.quinary != null) {
                    this.quinary.SetEnabled(this.testQuinaryEnabled);
                }
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

        //シーンの描画メソッドをループするThreadを開始して戻る
        public void Start()
        {
            try {
                // A background thread does not keep the process alive on exit. State becomes
                // Running before the thread starts, so the loop condition already holds on its
                // first check.
                this.thread = new Thread(new ThreadStart(this.RunLoop));
                this.thread.IsBackground = true;
                this.thread.Priority = ThreadPriority.Highest;
                this.state = GamePhase.Running;
                this.thread.Start();
            } catch (System.Exception ex) {
                ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
        }

        //描画スレッド：終了要求まで毎フレーム描画する
        private void RunLoop()
        {
            try {
                while (state == GamePhase.Running) {
                    this.stopwatch.Reset();
                    this.stopwatch.Start();
                    this.timer.Tick();
                    // frameTime is the real gap since the previous frame multiplied by speed, and
                    // it is passed to every layer's Update.
                    this.frameTime = this.timer.deltaTime * this.speed;
                    if (Game.mainForm.ScreenUpdating) {
                        Render();
                    }
                    //1フレームの時間（Game.defaultSpeed ミリ秒）まで待つ
                    int rest = (int)Game.defaultSpeed - (int)this.stopwatch.ElapsedMilliseconds;
                    // Sleeps for the rest of the defaultSpeed period, and at least 1 ms. With the
                    // default of 10, a frame that took 4 ms sleeps 6; a frame that took 15 ms
                    // gives rest of -5 and sleeps 1.
                    Thread.Sleep(rest > 1 ? rest : 1);
                }
            } catch (System.Exception ex) {
                // An exception from any frame ends the loop; it is logged and the main form is
                // asked to exit.
                ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                ErrorLog.Write(ex);
                Game.mainForm.ExitRequested = true;
            } finally {
                // Runs on both normal and failed exit, so IsIdle turns true only once the loop has
                // fully stopped after Suspend.
                state = GamePhase.Idle;
            }
        }

        //　終了：シーン描画処理停止
        public void Suspend()
        {
            // Only moves Running to Stopping. The loop finishes its current frame, then sets Idle,
            // so callers can poll IsIdle to wait for it.
            if (state == GamePhase.Running) {
                state = GamePhase.Stopping;
            }
        }

        //ビジー判定
        public bool IsRunning()
        {
            // During Stopping, both IsRunning and IsIdle return false.
            if (state == GamePhase.Running) {
                return true;
            }

            return false;
        }

        public bool IsIdle()
        {
            if (state == GamePhase.Idle) {
                return true;
            }

            return false;
        }

        //描画処理
        public void Render()
        {
            object lockObject;
            lockObject = this.syncRoot;
            System.Threading.Monitor.Enter(lockObject);
            try {
                // Updates run from senary down to primary, the reverse of draw order.
                if (senary != null) {
                    senary.Update(frameTime);
                }

                if (quinary != null) {
                    quinary.Update(frameTime);
                }

                if (quaternary != null) {
                    quaternary.Update(frameTime);
                }

                if (tertiary != null) {
                    tertiary.Update(frameTime);
                }

                if (secondary != null) {
                    secondary.Update(frameTime);
                }

                if (primary != null) {
                    primary.Update(frameTime);
                }

                // Clicked is cleared after every layer has run Update for this frame and after
                // mouse.Update.
                Game.mouse.Update();
                Game.mouse.Clicked = false;
                Game.directDevice.BeginFrame(System.Drawing.Color.Green);
                Game.directDevice.SetCamera(cameraPosition, cameraTarget);
                // The primary layer is skipped only when HideTable is set and primary is the table
                // input scene; any other primary is drawn regardless of HideTable.
                if ((Game.viewController.HideTable == false) || (ReferenceEquals(primary, Game.tableInputScene) == false)) {
                    if (primary != null) {
                        // Each layer draws its sprites inside one Sprite Begin/End batch and its
                        // text after End, so a layer's text appears over its own sprites.
                        sprite.Begin(SpriteFlags.None);
                        primary.DrawSprites();
                        sprite.End();
                        primary.DrawTexts();
                    }
                }

                if (secondary != null) {
                    sprite.Begin(SpriteFlags.None);
                    secondary.DrawSprites();
                    sprite.End();
                    secondary.DrawTexts();
                }

                if (tertiary != null) {
                    sprite.Begin(SpriteFlags.None);
                    tertiary.DrawSprites();
                    sprite.End();
                    tertiary.DrawTexts();
                }

                if (quaternary != null) {
                    sprite.Begin(SpriteFlags.None);
                    quaternary.DrawSprites();
                    sprite.End();
                    quaternary.DrawTexts();
                }

                if (quinary != null) {
                    sprite.Begin(SpriteFlags.None);
                    quinary.DrawSprites();
                    sprite.End();
                    quinary.DrawTexts();
                }

                if (senary != null) {
                    sprite.Begin(SpriteFlags.None);
                    senary.DrawSprites();
                    sprite.End();
                    senary.DrawTexts();
                }

                Game.directDevice.EndFrame();
            } catch (System.Exception ex) {
                ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                // The exception is logged and rethrown after the finally block releases the lock;
                // RunLoop catches it and ends the loop.
                throw ex;
            } finally {
                System.Threading.Monitor.Exit(lockObject);
            }
        }

    }

}
