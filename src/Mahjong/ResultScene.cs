/*
 * A start scene created disabled, with no buttons or labels. Reset adds the title sprite and then
 * the loading sprite, filling both picture slots.
 */
namespace Mahjong
{
    // 起動画面：タイトル画像と「読込中」
    public class ResultScene : Widget
    {
        public ResultScene()
        {
            this.enabled = false;
            this.toggleMode = false;
            this.pictures.Allocate(2);
            this.tooltips.Allocate(0);
            this.labels.Allocate(0);
        }

        public override void Reset()
        {
            this.pictures.Add(Game.sceneManager.titleSprite);
            this.pictures.Add(Game.sceneManager.loadingSprite);
        }
    }
}
