/*
 * A scene created disabled, with no buttons or labels. Show adds the loading sprite to the picture
 * collection before the base Show runs.
 */
namespace Mahjong
{
    // 画面の準備中：「読込中」だけを表示する
    public class LoadingScene : Widget
    {
        public LoadingScene()
        {
            this.enabled = false;
            this.toggleMode = false;
            this.pictures.Allocate(2);
            this.tooltips.Allocate(0);
            this.labels.Allocate(0);
        }

        public override void Show()
        {
            this.pictures.Add(Game.sceneManager.loadingSprite);
            base.Show();
        }
    }
}
