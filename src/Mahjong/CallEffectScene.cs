/*
 * Shows a call word (chi, pon, kan, tsumo, ron or riichi) as a sprite that slides from the
 * caller's side of the table to the point (180,200), and shows the round-result panel.
 * ShowCallEffect only records the seat, the call and a 1.5-second duration. The next Update places
 * the matching sprite at the seat's start position, later Updates move it, and once elapsed
 * reaches the duration it removes the sprite and closes the caller's hand. A skip command or a
 * pending tile pushes elapsed past the duration, so the effect ends on that frame. Win and call
 * panels fill in the shared result panel and add it to tooltips.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;
namespace Mahjong
{
    public class CallEffectScene : Widget
    {
        private RoundResultPanel resultPanel;
        /// <summary>
        /// None means no effect is running, and Update then does nothing beyond the base update.
        /// </summary>
        private CallKind2 currentCall;
        private int callerSeat;
        /// <summary>
        /// Seconds since ShowCallEffect. An exact 0 marks the first frame, when the sprite is
        /// placed, and 1000 is written to force the end branch.
        /// </summary>
        private double elapsed;
        private double duration;
        private CharacterSprite chiSprite;
        private CharacterSprite ponSprite;
        private CharacterSprite kanSprite;
        private CharacterSprite tsumoSprite;
        private CharacterSprite ronSprite;
        private CharacterSprite riichiSprite;
        public CallEffectScene()
        {
            this.enabled = false;
        }
        public override void Reset()
        {
            // Outside the running phase, the slot counts and the call state are left as they were.
            if (Game.sceneManager.State != GamePhase.Running)
            {
                return;
            }
            // Eleven picture slots; the call sprites are built with 5 through 10 as their first
            // argument.
            this.pictures.Allocate(11);
            this.labels.Allocate(0);
            this.tooltips.Allocate(24);
            this.currentCall = CallKind2.None;
            // With toggleMode set, Toggle flips visibility while the game is paused instead of
            // forcing it on.
            this.toggleMode = true;
        }
        public override void OnLoad()
        {
            // The sprites are built once and reused by every later load. The X and Y in these sets
            // are overwritten by the start position each time an effect begins.
            if (this.chiSprite == null)
            {
                ParameterSet parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字チー.png,幅=220,縦=120,横=200,縦=120,X=220,Y=170,チー画");
                this.chiSprite = new CharacterSprite(5, parameters);
                parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字ポン.png,幅=220,縦=120,横=220,縦=120,X=0,Y=0,ポン画");
                this.ponSprite = new CharacterSprite(6, parameters);
                parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字カン.png,幅=220,縦=120,横=220,縦=120,X=0,Y=0,カン画");
                this.kanSprite = new CharacterSprite(7, parameters);
                parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字ツモ.png,幅=220,縦=120,横=220,縦=120,X=0,Y=0,ツモ画");
                this.tsumoSprite = new CharacterSprite(8, parameters);
                parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字ロン.png,幅=220,縦=100,横=220,縦=100,X=200,Y=170,ロン画");
                this.ronSprite = new CharacterSprite(9, parameters);
                parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字リーチ.png,幅=300,縦=120,横=300,縦=120,X=0,Y=0,リーチ画");
                this.riichiSprite = new CharacterSprite(10, parameters);
            }
        }
        public override void OnUnload()
        {
            try
            {
                this.pictures.ClearAll();
                this.tooltips.ClearAll();
                this.labels.ClearAll();
                // The result panel is first created here, so ShowCallPanel and SetPanelVisible
                // need OnUnload to have run before them.
                if (this.resultPanel == null)
                {
                    this.resultPanel = new RoundResultPanel(10);
                }
            }
            catch (Exception ex)
            {
                // Records the class and method name, then passes the exception on.
                ErrorLog.Write(base.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw ex;
            }
        }
        public override void Toggle()
        {
            if (Game.sceneManager.Paused)
            {
                if (this.toggleMode)
                {
                    this.visible = !this.visible;
                    return;
                }
                this.visible = true;
                return;
            }
            else
            {
                this.visible = true;
            }
        }
        public override void Update(double delta)
        {
            base.Update(delta);
            // Each branch below runs once per frame while an effect is active, and elapsed
            // advances after it.
            if (this.currentCall != CallKind2.None)
            {
                GameData.OpCode op = Game.viewController.PeekCommand();
                // Any of these queued commands skips the rest of the animation. With elapsed at
                // 1000, this same frame takes the end branch, even if the sprite was never placed.
                if (op == GameData.OpCode.Next || op == GameData.OpCode.Menu || op == GameData.OpCode.Op47 || op == GameData.OpCode.Cancel)
                {
                    this.elapsed = 1000.0;
                }
                if (Game.viewController.GetPendingTile() != 0)
                {
                    this.elapsed = 1000.0;
                }
                if (this.elapsed == 0.0)
                {
                    // Clears a sprite left by an earlier effect, so a restarted effect never shows
                    // two words.
                    this.HideCallSprites();
                    Point start = new Point(CallEffectScene.startPositions[this.callerSeat, 0], CallEffectScene.startPositions[this.callerSeat, 1]);
                    if (this.currentCall == CallKind2.Chi)
                    {
                        this.chiSprite.location = start;
                        this.pictures.Add(this.chiSprite);
                    }
                    else if (this.currentCall == CallKind2.Pon)
                    {
                        this.ponSprite.location = start;
                        this.pictures.Add(this.ponSprite);
                    }
                    else if (this.currentCall == CallKind2.Kan)
                    {
                        this.kanSprite.location = start;
                        this.pictures.Add(this.kanSprite);
                    }
                    else if (this.currentCall == CallKind2.Tsumo)
                    {
                        // Tsumo and ron also reveal the caller's hand; the end branch closes it
                        // again.
                        Game.gameTable.Players[this.callerSeat].SetOpen(true);
                        this.tsumoSprite.location = start;
                        this.pictures.Add(this.tsumoSprite);
                    }
                    else if (this.currentCall == CallKind2.Ron)
                    {
                        Game.gameTable.Players[this.callerSeat].SetOpen(true);
                        this.ronSprite.location = start;
                        this.pictures.Add(this.ronSprite);
                    }
                    else if (this.currentCall == CallKind2.Riichi)
                    {
                        this.riichiSprite.location = start;
                        this.pictures.Add(this.riichiSprite);
                    }
                    else
                    {
                        // Any other kind ends at once without drawing anything.
                        this.currentCall = CallKind2.None;
                    }
                }
                else if (this.elapsed >= this.duration)
                {
                    // Closes the caller's hand for every call kind, not only for wins.
                    Game.gameTable.Players[this.callerSeat].SetOpen(false);
                    this.HideCallSprites();
                    this.currentCall = CallKind2.None;
                }
                else
                {
                    // Seats 0 and 2 move vertically at 400 px per second, and seats 1 and 3 move
                    // horizontally at 500 px per second. With delta 0.05, seat 0 steps 20 px up,
                    // so it goes from Y=600 to 200 in 20 frames, about one second, well inside the
                    // 1.5-second duration.
                    int dx = 0;
                    int dy = 0;
                    if (this.callerSeat == 0)
                    {
                        dy = -(int)(delta * 50.0 * 8.0);
                    }
                    else if (this.callerSeat == 1)
                    {
                        dx = -(int)(delta * 50.0 * 10.0);
                    }
                    else if (this.callerSeat == 2)
                    {
                        dy = (int)(delta * 50.0 * 8.0);
                    }
                    else if (this.callerSeat == 3)
                    {
                        dx = (int)(delta * 50.0 * 10.0);
                    }
                    // All six sprites are stepped. Only the one added at the start is drawn, and
                    // the others get a fresh start position when they are next used.
                    this.MoveToward(this.chiSprite, dx, dy);
                    this.MoveToward(this.ponSprite, dx, dy);
                    this.MoveToward(this.kanSprite, dx, dy);
                    this.MoveToward(this.tsumoSprite, dx, dy);
                    this.MoveToward(this.ronSprite, dx, dy);
                    this.MoveToward(this.riichiSprite, dx, dy);
                }
                this.elapsed += delta;
            }
        }
        private void HideCallSprites()
        {
            this.pictures.Remove(this.chiSprite);
            this.pictures.Remove(this.ponSprite);
            this.pictures.Remove(this.kanSprite);
            this.pictures.Remove(this.tsumoSprite);
            this.pictures.Remove(this.ronSprite);
            this.pictures.Remove(this.riichiSprite);
        }
        /// <summary>
        /// Steps a sprite and clamps it at (180,200) from the side it comes from. On an axis with a
        /// zero step, the else branch only raises values below the target, and every start position
        /// already shares that coordinate with the target.
        /// </summary>
        private void MoveToward(CharacterSprite sprite, int dx, int dy)
        {
            sprite.location.X += dx;
            sprite.location.Y += dy;
            if (dx > 0)
            {
                if (sprite.location.X > 180)
                {
                    sprite.location.X = 180;
                }
            }
            else if (sprite.location.X < 180)
            {
                sprite.location.X = 180;
            }
            if (dy > 0)
            {
                if (sprite.location.Y > 200)
                {
                    sprite.location.Y = 200;
                    return;
                }
            }
            else if (sprite.location.Y < 200)
            {
                sprite.location.Y = 200;
            }
        }
        public override void DrawSprites()
        {
            base.DrawSprites();
        }
        // 鳴き・リーチ・和了の文字を、その席から中央へ動かして見せる
        public void ShowCallEffect(int seat, CallKind2 call)
        {
            this.callerSeat = seat;
            this.elapsed = 0.0;
            // Calling again while an effect runs restarts it; the next Update removes the old
            // sprite first.
            this.duration = 1.5;
            this.currentCall = call;
        }
        // 和了の結果（役、符と翻、点数）を見せる
        public void ShowWinPanel(RoundPhase phase, bool dealer, ScoreResult result, string[] lines, int[] scores)
        {
            // lines[0] is left to the caller and lines[1] gets the summary. Yaku fill indices 2 to
            // 10, so at most nine are listed, and dora then takes the next index, up to 11, so
            // lines needs that many entries.
            int n = 2;
            for (int i = 0; i < result.Yaku.Count && n < 11; i++)
            {
                // A single yaku worth 13 han or more reads as yakuman instead of its han count.
                lines[n++] = result.Yaku[i] + "　" + (result.YakuHan[i] >= 13 ? "役満" : result.YakuHan[i] + "翻");
            }
            if (result.Dora > 0)
            {
                lines[n++] = "ドラ　" + result.Dora + "翻";
            }
            string limit = result.Fu + "符" + result.Han + "翻";
            // Limits are checked from the highest down. 5 han, or a base of fu×2^(han+2) of at
            // least 2000, counts as mangan: 40 fu 4 han gives 40<<6 = 2560 (mangan), while 30 fu 4
            // han gives 1920 and stays "30符4翻".
            if (result.Han >= 13) limit = "役満";
            else if (result.Han >= 11) limit = "三倍満";
            else if (result.Han >= 8) limit = "倍満";
            else if (result.Han >= 6) limit = "跳満";
            else if (result.Han == 5 || (result.Fu << (result.Han + 2)) >= 2000) limit = "満貫";
            // Points are shown as given in the result; only the dealer or non-dealer prefix
            // depends on the flag.
            lines[1] = (dealer ? "親　" : "子　") + limit + "　" + result.Points + "点";
            this.ShowCallPanel(phase, lines, scores);
        }
        public void ShowCallPanel(RoundPhase phase, string[] lines, int[] scores)
        {
            // The panel is added to tooltips on every call.
            this.resultPanel.ShowRoundResult(phase, lines, scores);
            this.tooltips.Add(this.resultPanel);
        }
        public void SetPanelVisible(bool show)
        {
            if (show)
            {
                this.tooltips.Add(this.resultPanel);
                return;
            }
            this.tooltips.Remove(this.resultPanel);
        }
        /// <summary>
        /// Start point for each seat: 0 below, 1 right of, 2 above and 3 left of the meeting point
        /// (180,200). Each one shares one coordinate with it, so the sprite moves along one axis
        /// only.
        /// </summary>
        private static int[,] startPositions = new int[,]
        {
            {
                180,
                600
            },
            {
                700,
                200
            },
            {
                180,
                -80
            },
            {
                -200,
                200
            }
        };
    }
}
