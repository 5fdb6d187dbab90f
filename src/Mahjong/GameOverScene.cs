/*
 * A scene created enabled that shows the title sprite, a centered title label and one back button
 * carrying OpCode.Back. Reset configures the label and the button and then adds them, so that
 * setup repeats on every Reset. Key, command and click input go straight to the button collection.
 */
using System.Drawing;

namespace Mahjong
{
    // 個人戦優勝の画面
    public class GameOverScene : Widget
    {
        private MessageLabel messageLabel = new MessageLabel(0);
        private Button backButton = new Button(0);

        public GameOverScene()
        {
            this.enabled = true;
            this.toggleMode = false;
            // Each collection is sized for exactly the one item Reset adds to it.
            this.pictures.Allocate(1);
            this.tooltips.Allocate(1);
            this.labels.Allocate(1);
        }

        public override void Reset()
        {
            this.messageLabel.SetText(TextStyle.Title, "個人戦　優勝");
            this.messageLabel.SetBounds(196, 200, 400, 40);
            this.messageLabel.SetTextFormat(Microsoft.DirectX.Direct3D.DrawTextFormat.Center);
            this.backButton.Setup(GameData.OpCode.Back, Anchor.Default, Alignment.Push, 336, 370);
            this.backButton.SetLabel(TextStyle.Normal, "メニューへ", Color.White, 0, 8);
            this.pictures.Add(Game.sceneManager.titleSprite);
            this.labels.Add(this.messageLabel);
            this.tooltips.Add(this.backButton);
        }

        /// <summary>
        /// The button collection's result is returned to the caller unchanged.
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
