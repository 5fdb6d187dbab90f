/*
 * A scene with a centered 対局終了 label and two buttons carrying OpCode.Back and OpCode.Quit. OnLoad
 * configures them once. Reset adds the title sprite, the label and the buttons to the collections
 * and returns both buttons to Normal.
 */
using System.Drawing;

namespace Mahjong
{
    // 終了メニュー：モードが終わった後、メインメニューへ戻るか終了する
    public class MenuScene : Widget
    {
        private MessageLabel messageLabel = new MessageLabel(0);
        private Button backButton = new Button(0);
        private Button quitButton = new Button(1);

        public MenuScene()
        {
            this.enabled = false;
            this.toggleMode = false;
            this.pictures.Allocate(1);
            // The two button slots and one label slot match what Reset adds.
            this.tooltips.Allocate(2);
            this.labels.Allocate(1);
        }

        public override void OnLoad()
        {
            this.messageLabel.SetText(TextStyle.Large, "対局終了");
            this.messageLabel.SetBounds(246, 200, 300, 30);
            this.messageLabel.SetTextFormat(Microsoft.DirectX.Direct3D.DrawTextFormat.Center);
            // The buttons sit at x 336, 60 apart at y 310 and 370, below the label at y 200.
            this.backButton.Setup(GameData.OpCode.Back, Anchor.Default, Alignment.Push, 336, 310);
            this.quitButton.Setup(GameData.OpCode.Quit, Anchor.Default, Alignment.Push, 336, 370);
            this.backButton.SetLabel(TextStyle.Normal, "メニューへ", Color.White, 0, 8);
            this.quitButton.SetLabel(TextStyle.Normal, "終了", Color.White, 0, 8);
        }

        public override void Reset()
        {
            this.pictures.Add(Game.sceneManager.titleSprite);
            this.labels.Add(this.messageLabel);
            this.tooltips.Add(this.backButton);
            this.tooltips.Add(this.quitButton);
            this.backButton.SetState(ButtonState.Normal);
            this.quitButton.SetState(ButtonState.Normal);
        }

        /// <summary>
        /// Input handling is delegated to the button collection, and HandleKey returns its result.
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
