/*
 * Base for drawable elements that carry a rectangle, a screen location, a tint and an active flag,
 * plus a timed straight-line move. MoveTo records the start, target and duration, and each Update
 * call then advances the elapsed time by the shared scene manager timer and interpolates the
 * location until it snaps onto the target. Enable and Reset both clear progress and any move in
 * flight; they differ only in the active flag. The evaluation, click and draw hooks do nothing
 * here, and those that return a value report Continue.
 */
namespace Mahjong {
	public abstract class DisplayBase {
		public System.Drawing.Rectangle bounds = new System.Drawing.Rectangle(0, 0, 100, 100);

		public System.Drawing.Rectangle displayArea = new System.Drawing.Rectangle(0, 0, 100, 100);

		public System.Drawing.Point location = new System.Drawing.Point(0, 0);

		public int displayId;

		public Microsoft.DirectX.Direct3D.Texture texture;

		protected System.Drawing.Point origin = new System.Drawing.Point(0, 0);

		protected float progress;

		/// <summary>
		/// All 32 bits set, 0xFFFFFFFF.
		/// </summary>
		public uint tint = 4294967295;

		protected bool visible = true;

		private bool active;

		/// <summary>
		/// Static, so it counts MoveTo calls across every instance rather than per element.
		/// </summary>
		private static int moveCount;

		private System.Drawing.Point moveStart;

		private bool moving;

		private System.Drawing.Point moveTarget = new System.Drawing.Point(0, 0);

		private float moveDuration;

		private float moveElapsed;

		public DisplayBase() {
			this.visible = true;
			this.active = false;
			this.progress = 0f;
			this.moving = false;
			this.moveDuration = 0f;
			this.moveElapsed = 0f;
			return ;
		}
		
		/// <summary>
		/// Milliseconds become seconds, so 500 gives 0.5, and 0 makes the next Update snap straight
		/// to the target. The start is the current location, so a call made during a move restarts
		/// it from wherever the element is now.
		/// </summary>
		public void MoveTo(System.Drawing.Point target, int milliseconds) {
			moveCount++;
			this.moveTarget = target;
			this.moveDuration = milliseconds / 1000f;
			this.moveElapsed = 0f;
			this.moving = true;
			this.moveStart = this.location;
			return ;
		}

		public void StopMove() {
			this.moveDuration = 0f;
			this.moveElapsed = 0f;
			this.moving = false;
			return ;
		}
	
		public void SetTint(uint color) {
			this.tint = color;
			return ;
		}
		
		public void SetLayout(System.Drawing.Rectangle rect, System.Drawing.Point position, uint color) {
			this.bounds = rect;
			this.location = position;
			this.tint = color;
			return ;
		}
		
		public bool IsActive() {
			return this.active;
		}
		
		public void Deactivate() {
			this.active = false;
			return ;
		}

		public virtual void Enable() {
			this.active = true;
			this.progress = 0f;
			this.moving = false;
			this.moveDuration = 0f;
			this.moveElapsed = 0f;
			return ;
		}
		
		public virtual void Reset() {
			this.active = false;
			this.progress = 0f;
			this.moving = false;
			this.moveDuration = 0f;
			this.moveElapsed = 0f;
			return ;
		}
		
		public virtual void Suspend() {
			this.active = false;
			return ;
		}
		
		public virtual GameData.UpdateResult Evaluate(Mahjong.Placement placement) {
			return GameData.UpdateResult.Continue;
		}
		
		public virtual GameData.UpdateResult Process(Mahjong.Placement placement) {
			return GameData.UpdateResult.Continue;
		}
		
		public virtual GameData.UpdateResult HandleClick(System.Drawing.Point point) {
			return GameData.UpdateResult.Continue;
		}
		
		public virtual void Update(double time) {
			if (this.moving) {
				// The snap happens on the Update after elapsed reaches the duration. It writes the
				// exact target and clears the move state.
				if (this.moveElapsed >= this.moveDuration) {
					this.location = this.moveTarget;
					this.moving = false;
					this.moveDuration = 0f;
					this.moveElapsed = 0f;
				} else {
					// The ratio is capped at 1, so the frame that crosses the duration already
					// lands on the target. Example: start (0,0), target (100,50), duration 0.5 s
					// and elapsed 0.25 s give ratio 0.5 and location (50,25); the int casts drop
					// fractions.
					this.moveElapsed = this.moveElapsed + Mahjong.Game.sceneManager.timer.deltaTime;
					float x;
					float y;
					float ratio = System.Math.Min(this.moveElapsed / this.moveDuration, 1f);
					x = (this.moveTarget.X - this.moveStart.X) * ratio + this.moveStart.X;
					y = (this.moveTarget.Y - this.moveStart.Y) * ratio + this.moveStart.Y;
					this.location.X = (int) x;
					this.location.Y = (int) y;
				}
			}
			return ;
		}
		
		public virtual void DrawSprite() {
		}
		
		public virtual void DrawText() {
			return ;
		}
		
		public virtual void Describe() {
			try {
				string header = new string(new char[] {'-', '-', '-', '-', '表', '示', 'ベ', 'ー', 'ス', ' ', 'i', 'd', ':'});
				object[] parts = new object[] {header, this.displayId, " 表示位置:", this.location.ToString(), " 表示サイズ:", this.displayArea.ToString()};
				string text = string.Concat(parts);
				// This is sent as a status line, which goes out only while logging is on. Any
				// exception is logged under this method's name and rethrown.
				Mahjong.Game.logger.LogStatus(text);
			
			} catch (System.Exception ex) {
				ErrorLog.Write(this.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
			return ;
		}
	}
}
