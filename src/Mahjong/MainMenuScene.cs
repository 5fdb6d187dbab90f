/*
 * A scene with four buttons in one column, carrying the TeamBattle, Individual, FreeBattle and
 * Quit opcodes. OnLoad places and labels them once. Reset adds the title sprite and the buttons to
 * the scene's collections and sets each button back to Normal. Input then flows through the button
 * collection.
 */
using System.Drawing;

namespace Mahjong
{
    // メインメニュー：団体戦・個人戦・自由対戦・終了
    public class MainMenuScene : Widget
    {
        private Button teamButton = new Button(0);
        private Button individualButton = new Button(1);
        private Button freeButton = new Button(2);
        private Button quitButton = new Button(3);

        public MainMenuScene()
        {
            this.enabled = false;
            this.toggleMode = false;
            this.pictures.Allocate(1);
            // The four slots match the four buttons that Reset adds.
            this.tooltips.Allocate(4);
            this.labels.Allocate(0);
        }

        //ボタンを作る（起動時に一度）
        public override void OnLoad()
        {
            // The buttons share x 336 and step 60 down from y 250: 250, 310, 370 and 430.
            this.teamButton.Setup(GameData.OpCode.TeamBattle, Anchor.Default, Alignment.Push, 336, 250);
            this.individualButton.Setup(GameData.OpCode.Individual, Anchor.Default, Alignment.Push, 336, 310);
            this.freeButton.Setup(GameData.OpCode.FreeBattle, Anchor.Default, Alignment.Push, 336, 370);
            this.quitButton.Setup(GameData.OpCode.Quit, Anchor.Default, Alignment.Push, 336, 430);
            this.teamButton.SetLabel(TextStyle.Normal, "団体戦", Color.White, 0, 8);
            this.individualButton.SetLabel(TextStyle.Normal, "個人戦", Color.White, 0, 8);
            this.freeButton.SetLabel(TextStyle.Normal, "自由対戦", Color.White, 0, 8);
            this.quitButton.SetLabel(TextStyle.Normal, "終了", Color.White, 0, 8);
        }

        //メニューに入る度に並べ直す
        public override void Reset()
        {
            this.pictures.Add(Game.sceneManager.titleSprite);
            this.tooltips.Add(this.teamButton);
            this.tooltips.Add(this.individualButton);
            this.tooltips.Add(this.freeButton);
            this.tooltips.Add(this.quitButton);
            // Setting each button to Normal drops any button state left from the previous visit to
            // the menu.
            this.teamButton.SetState(ButtonState.Normal);
            this.individualButton.SetState(ButtonState.Normal);
            this.freeButton.SetState(ButtonState.Normal);
            this.quitButton.SetState(ButtonState.Normal);
        }

        /// <summary>
        /// All three input handlers forward to the button collection; only HandleKey passes a
        /// result back.
        /// </summary>
        public override GameData.UpdateResult HandleKey(Placement placement)
        {
            return this.tooltips.HandleInput(placement);
        }

        public override void HandleCommand(Placement placement)
        {
            this.tooltips.ProcessUpdate(placement);
        }

        public override void Select(Point point)
        {
            this.tooltips.HandleClick(point);
        }
    }
}
