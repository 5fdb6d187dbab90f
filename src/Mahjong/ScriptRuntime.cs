/*
 * Owns the screen objects that scripts drive: three BannerPanelScreen slots and one MenuScreen
 * main slot, all created once in the constructor. ResetAll reinitialises each of them through
 * OnLoad. The speaker and message methods forward to the main slot, which SystemCommand uses to
 * show its lines.
 */
namespace Mahjong
{
    public class ScriptRuntime
    {
        private BannerPanelScreen[] slots;
        private MenuScreen mainSlot;

        public ScriptRuntime()
        {
            // The constructor and ResetAll both loop over exactly three slots.
            this.slots = new BannerPanelScreen[3];
            for (int i = 0; i < 3; i++)
            {
                this.slots[i] = new BannerPanelScreen();
            }
            this.mainSlot = new MenuScreen();
        }

        public void ResetAll()
        {
            for (int i = 0; i < 3; i++)
            {
                this.slots[i].OnLoad();
            }
            this.mainSlot.OnLoad();
        }

        public void SetSpeaker(string name)
        {
            this.mainSlot.SetSpeaker(name);
        }

        public void SetMessageLines(string[] lines)
        {
            this.mainSlot.SetLines(lines);
        }

        public void SetVisibleLines(int count)
        {
            this.mainSlot.SetVisibleLines(count);
        }

        public int GetVisibleLines()
        {
            return this.mainSlot.GetVisibleLines();
        }

        /// <summary>
        /// Exposes the array itself, so callers can replace its entries.
        /// </summary>
        public BannerPanelScreen[] Slots
        {
            get
            {
                return this.slots;
            }
        }

        public MenuScreen MainSlot
        {
            get
            {
                return this.mainSlot;
            }
        }
    }
}
