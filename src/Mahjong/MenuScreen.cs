/*
 * Provides the in-game menu layer: a menu button, five item buttons stacked in a column and a
 * message window showing a loading line. OnLoad builds these once, and Reset re-adds the button
 * and window to the tooltips list. Callers fill item labels with SetItemLabel before
 * ApplyItemVisibility adds the visible items. Input goes to the tooltips list, and HandleKey turns
 * a Continue result into a GamePage command and Finish.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Mahjong
{
    public class MenuScreen : Widget
    {
        enum MenuSlotKind
        {
            Slot0 = 0,
            Slot1 = 1,
            Slot2 = 2,
            Slot3,

            Slot4 = 4,
            Slot5 = 5
        }

        public enum MenuAction
        {
            ActionNone = 0,
            ActionOne = 1,
            ActionTwo = 2,

            ActionThree = 3,

            ActionDisabled = 4,
            ActionFive = 5,

            ActionSix = 6,
            ActionSeven = 7,
            ActionEight = 8,
            ActionNine = 9,
            ActionTen = 10,
            ActionEleven = 11
        }
        enum MenuLayout
        {
            Default = 0,
        }
        //メニューの素材
        Button menuButton;
        /// <summary>
        /// Five item buttons, ids 6 to 10, one per MenuItem command.
        /// </summary>
        Button[] itemButtons;
        MessageWindow loadingWindow;
        public MenuScreen()
        {
            enabled = true;
            toggleMode = true;
            // Tooltip capacity 11 covers ids 0 to 10, used by the window, the menu button and the
            // item buttons.
            pictures.Allocate(5);
            tooltips.Allocate(11);
            labels.Allocate(0);
        }
        /// <summary>
        /// Builds the controls only on the first call, while menuButton is still null; Reset and
        /// the item methods assume this has run.
        /// </summary>
        public override void OnLoad()
        {
            //初回だけ
            if (menuButton == null)
            {
                int x = 2;
                int y = 510;
                //1項目
                menuButton = new Button(2);
                menuButton.Setup(GameData.OpCode.OpenMenu, Anchor.Small, Alignment.Push, x, y);
                menuButton.SetLabel(TextStyle.Normal, "メニュ", System.Drawing.Color.White, 0, 6);

                x = 197;
                y = 64;
                int labelX = 0;
                int labelY = 9;
                itemButtons = new Button[5];
                //色んなイメージを貼る
                itemButtons[0] = new Button(6);
                itemButtons[1] = new Button(7);
                itemButtons[2] = new Button(8);
                itemButtons[3] = new Button(9);
                itemButtons[4] = new Button(10);

                // Items are 55 pixels apart, giving y 64, 119, 174, 229 and 284 at x 197.
                itemButtons[0].Setup(GameData.OpCode.MenuItem1, Anchor.Wide, Alignment.Push, x, y);
                itemButtons[1].Setup(GameData.OpCode.MenuItem2, Anchor.Wide, Alignment.Push, x, y + 55);
                itemButtons[2].Setup(GameData.OpCode.MenuItem3, Anchor.Wide, Alignment.Push, x, y + 110);
                itemButtons[3].Setup(GameData.OpCode.MenuItem4, Anchor.Wide, Alignment.Push, x, y + 165);
                itemButtons[4].Setup(GameData.OpCode.MenuItem5, Anchor.Wide, Alignment.Push, x, y + 220);

                // Labels start empty and are filled later by SetItemLabel.
                itemButtons[0].SetLabel(TextStyle.Large, "", System.Drawing.Color.White, labelX, labelY);
                itemButtons[1].SetLabel(TextStyle.Large, "", System.Drawing.Color.White, labelX, labelY);
                itemButtons[2].SetLabel(TextStyle.Large, "", System.Drawing.Color.White, labelX, labelY);
                itemButtons[3].SetLabel(TextStyle.Large, "", System.Drawing.Color.White, labelX, labelY);
                itemButtons[4].SetLabel(TextStyle.Large, "", System.Drawing.Color.White, labelX, labelY);

                // The message window uses id 0 and is reused by every Reset.
                loadingWindow = new MessageWindow(0);
            }
        }
        //いわゆる初回も含むのだが、たびたびリセット
        public override void Reset()
        {
            // Each Reset adds the menu button and message window to the tooltips list again, with
            // the loading text on the middle of three lines and the same text as speaker.
            tooltips.Add(menuButton);
            loadingWindow.Initialize();
            string[] lines = new string[3];
            lines[0] = null;
            //ここが、文言
            lines[1] = "ローディング中です";
            lines[2] = null;
            //プログレスに、文言を入れる作業
            loadingWindow.SetSpeaker(lines[1]);
            loadingWindow.SetLines(lines);
            //次いで、描く
            tooltips.Add(loadingWindow);
        }
        //隠す
        public void ResetItemStates()
        {
            //5つ
            for (int i = 0; i < 5; i++)
            {
                // A hidden item is skipped by ApplyItemVisibility(true) until SetItemLabel makes
                // it Normal again.
                itemButtons[i].SetState(ButtonState.Hidden);
            }
        }
        public void ApplyItemVisibility(bool visible)
        {
            if (visible)
            {
                //見える
                for (int i = 0; i < 5; i++)
                {
                    if (itemButtons[i].GetState() != ButtonState.Hidden)
                    {
                        tooltips.Add(itemButtons[i]);
                    }
                }
            }
            else
            {
                //見えない
                for (int i = 0; i < 5; i++)
                {
                    // Hiding removes all five items regardless of their state.
                    tooltips.Remove(itemButtons[i]);
                }
            }
        }
        //文言の入れ替え作業
        public void SetItemLabel(int index, string label)
        {
            // The command is MenuItem1 offset by index, so index 2 gives MenuItem3; index must be
            // 0 to 4.
            itemButtons[index].Setup(GameData.OpCode.MenuItem1 + index, label);
            // Marking the item Normal lets the next ApplyItemVisibility(true) add it, so set
            // labels first.
            itemButtons[index].SetState(ButtonState.Normal);
        }
        public void SetSpeaker(string name)
        {
            loadingWindow.SetSpeaker(name);

        }
        public void SetLines(string[] lines)
        {
            loadingWindow.SetLines(lines);
        }

        #region プログレスバー作業群
        public void SetVisibleLines(int count)
        {
            // The count is clamped to 3..15: 1 becomes 3 and 20 becomes 15.
            if (count < 3)
            {
                count = 3;
            }
            if (count > 15)
            {
                count = 15;
            }
            loadingWindow.SetVisibleLines(count);
        }
        public int GetVisibleLines()
        {
            return loadingWindow.GetVisibleLines();
        }
        #endregion プログレスバー作業群
        #region 更新
        public override void Update(double elapsed)
        {
            base.Update(elapsed);
        }

        public override void DrawSprites()
        {
            base.DrawSprites();
        }

        public override void DrawTexts()
        {
            base.DrawTexts();
        }

        public override GameData.UpdateResult HandleKey(Placement placement)
        {
            // A Continue result from the tooltips list is handled as a move to the game page. The
            // command is queued, the pending click is cleared so it is not handled twice, and the
            // result is turned into Finish.
            GameData.UpdateResult ret = tooltips.HandleInput(placement);
            if (ret == GameData.UpdateResult.Continue)
            {
                Game.viewController.PushCommand(GameData.OpCode.GamePage);
                Game.mouse.ClearClick();
                ret = GameData.UpdateResult.Finish;
            }
            return ret;
        }
        //送る
        public override void HandleCommand(Placement placement)
        {
            // Commands and clicks are forwarded to the tooltips list unchanged.
            tooltips.ProcessUpdate(placement);
        }
        public override void Select(Point point)
        {
            tooltips.HandleClick(point);
        }
        #endregion 更新
    }
}
