/*
 * Lays out and drives the on-screen table widgets. WindowLayout turns four side origins and a
 * shared offset table into per-side anchor points, then maps display ids to fixed or
 * anchor-relative rectangles and points. ComponentList holds displays in slots indexed by their
 * displayId and walks them through an order array under one lock for update, drawing and input,
 * stopping input passes at the first Finish. Widget polls the mouse placement each update while
 * enabled, dispatches it to overridable handlers and updates its picture, tooltip and label lists;
 * CompositeWidget forwards all of this to four parts shared from the script runtime.
 */
namespace Mahjong {
	using System;
	using System.Drawing;
	using System.Threading;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	using System.Windows.Forms;
	using System.Reflection;

	public class WindowLayout {//浮动象素算法，用于各种数据的精确定位。
		//记录各类不同对话框内各个举重的定位基准点
		private int[,,] anchors=new int[4,8,2];
		/// <summary>
		/// Per-side origins; each side combines its origin with the shared offsets rotated to face
		/// that side.
		/// </summary>
		private int[] bottomOrigin=new int[]{300,306};
		private int[] rightOrigin=new int[]{405,254};
		private int[] topOrigin=new int[]{300,202};
		private int[] leftOrigin=new int[]{195,254};
		private int[,] offsets=new int[,]{{-160,120},
										{220,157},
										{-99,15},
										{-40,0},
										{-225,120},
										{-240,150},
										{-240,160},
										{-240,160}};

		public WindowLayout(){
			// Both deltas stay zero, so they add no shift as written.
			int delta_x=0,delta_y=0;

			for(int i=0;i<8;i++){
				// The bottom side uses the offsets as they are: column 0 lands at (300-160,
				// 306+120) = (140, 426).
				this.anchors[0,i,0]=this.bottomOrigin[0]+this.offsets[i,0]+delta_x;
				this.anchors[0,i,1]=this.bottomOrigin[1]+this.offsets[i,1]+delta_y;
			}
			this.anchors[0,4,0]-=10;this.anchors[0,4,1]+=0;

			for(int i=0;i<8;i++){
				// The right side swaps axes: x adds the offset's y part, y subtracts the offset's
				// x part and 24, so column 0 is (405+120, 254+160-24) = (525, 390).
				this.anchors[1,i,0]=this.rightOrigin[0]+this.offsets[i,1]+delta_x;
				this.anchors[1,i,1]=this.rightOrigin[1]-this.offsets[i,0]-0-24+delta_y;
			}
			this.anchors[1,4,0]+=0;this.anchors[1,4,1]-=35;
			{
			// For the right, top and left sides, columns 5 to 7 are rebuilt from the already
			// adjusted column 4 rather than from the offset table, so changing the column 4 tweak
			// moves them too; the bottom side keeps its table values.
			this.anchors[1,5,0]=this.anchors[1,4,0];this.anchors[1,5,1]=this.anchors[1,4,1]+35;
			this.anchors[1,6,0]=this.anchors[1,4,0];this.anchors[1,6,1]=this.anchors[1,4,1]+35;
			this.anchors[1,7,0]=this.anchors[1,4,0]+20;this.anchors[1,7,1]=this.anchors[1,4,1]+35;
			}

			for(int i=0;i<8;i++){
				// The top side mirrors both axes and shifts by 24 and 34.
				this.anchors[2,i,0]=this.topOrigin[0]-this.offsets[i,0]-0-24+delta_x;
				this.anchors[2,i,1]=this.topOrigin[1]-this.offsets[i,1]-0-34+delta_y;
			}
			this.anchors[2,4,0]-=35;this.anchors[2,4,1]-=38;
			{
			this.anchors[2,5,0]=this.anchors[2,4,0];this.anchors[2,5,1]=this.anchors[2,4,1]+28;
			this.anchors[2,6,0]=this.anchors[2,4,0];this.anchors[2,6,1]=this.anchors[2,4,1]+28;
			this.anchors[2,7,0]=this.anchors[2,4,0]+10;this.anchors[2,7,1]=this.anchors[2,4,1]+28;
			}

			for(int i=0;i<8;i++){
				// The left side swaps axes the other way round and shifts x by 32.
				this.anchors[3,i,0]=this.leftOrigin[0]-this.offsets[i,1]-0-32+delta_x;
				this.anchors[3,i,1]=this.leftOrigin[1]+this.offsets[i,0]+delta_y;
			}
			this.anchors[3,4,0]-=33;this.anchors[3,4,1]-=8;
			{
			this.anchors[3,5,0]=this.anchors[3,4,0];this.anchors[3,5,1]=this.anchors[3,4,1]+28;
			this.anchors[3,6,0]=this.anchors[3,4,0];this.anchors[3,6,1]=this.anchors[3,4,1]+28;
			this.anchors[3,7,0]=this.anchors[3,4,0]+10;this.anchors[3,7,1]=this.anchors[3,4,1]+28;
			}
		}//end constructor

		////////////////////////////////////////////////////////////
		public void ArrangeHeader(DisplayBase display){
			// Ids 10 and 24 get a 300 by 330 box at (151, 92); every other id gets 120 by 44, with
			// ids 25 to 28 placed one per screen edge and any other id keeping its previous
			// location.
			display.bounds.X=0;display.bounds.Y=0;
			if(display.displayId==10||display.displayId==24){
				display.bounds.Width=300;display.bounds.Height=330;
				display.location.X=151;display.location.Y=92;
				display.displayArea.X=display.location.X;display.displayArea.Y=display.location.Y;
				display.displayArea.Width=display.bounds.Width;display.displayArea.Height=display.bounds.Height;
				return ;
			}
			display.bounds.Width=120;display.bounds.Height=44;
			if(display.displayId==25){
				display.location.X=220;display.location.Y=455;
			}else if(display.displayId==26){
				display.location.X=480;display.location.Y=280;
			}else if(display.displayId==27){
				display.location.X=280;display.location.Y=10;
			}else if(display.displayId==28){
				display.location.X=5;display.location.Y=200;
			}
			// displayArea always ends up as location plus the bounds size.
			display.displayArea.X=display.location.X;display.displayArea.Y=display.location.Y;
			display.displayArea.Width=display.bounds.Width;display.displayArea.Height=display.bounds.Height;
		}//end function ArrangeHeader
		////////////////////////////////////////////////////////////
		public void ArrangeLabel(DisplayBase display){
			// Ids 11 to 14 put an 80 by 25 box at each side's column 4 anchor, 5 pixels left; ids
			// 15 to 18 use a 155-wide box 28 pixels below that anchor. Other ids keep their
			// location but still get the 80 by 25 size.
			display.bounds.X=0;display.bounds.Y=0;
			display.bounds.Width=80;display.bounds.Height=25;
			if(display.displayId==11){
				display.location.X=anchors[0,4,0]-5;display.location.Y=anchors[0,4,1];
			}else if(display.displayId==12){
				display.location.X=anchors[1,4,0]-5;display.location.Y=anchors[1,4,1];
			}else if(display.displayId==13){
				display.location.X=anchors[2,4,0]-5;display.location.Y=anchors[2,4,1];
			}else if(display.displayId==14){
				display.location.X=anchors[3,4,0]-5;display.location.Y=anchors[3,4,1];
			}else if(display.displayId==15){
				display.bounds.Width=155;display.bounds.Height=44;
				display.location.X=anchors[0,4,0]-60;display.location.Y=anchors[0,4,1]+28;
			}else if(display.displayId==16){
				display.bounds.Width=155;display.bounds.Height=43;
				display.location.X=anchors[1,4,0]-80;display.location.Y=anchors[1,4,1]+28;
			}else if(display.displayId==17){
				display.bounds.Width=155;display.bounds.Height=43;
				display.location.X=anchors[2,4,0]-20;display.location.Y=anchors[2,4,1]+28;
			}else if(display.displayId==18){
				display.bounds.Width=155;display.bounds.Height=43;
				display.location.X=anchors[3,4,0]-5;display.location.Y=anchors[3,4,1]+28;
			}
			display.displayArea.X=display.location.X;display.displayArea.Y=display.location.Y;
			display.displayArea.Width=display.bounds.Width;display.displayArea.Height=display.bounds.Height;
		}//end function ArrangeLabel
		////////////////////////////////////////////////////////////
		public void ArrangeTextBox(MessageLabel label){
			// Only displayArea is set here; ids 1 to 6 are fixed rectangles, ids 8 to 11 and 12 to
			// 15 are placed relative to column 4 of sides 0 to 3 in turn, and any id not listed,
			// such as 7, is left untouched.
			if(label.displayId==1){
				label.displayArea.X=345;label.displayArea.Width=60;
				label.displayArea.Y=251;label.displayArea.Height=25;
				return ;
			}else if(label.displayId==5){
				label.displayArea.X=314;label.displayArea.Width=30;
				label.displayArea.Y=284;label.displayArea.Height=12;
				return ;
			}else if(label.displayId==6){
				label.displayArea.X=314;label.displayArea.Width=30;
				label.displayArea.Y=295;label.displayArea.Height=12;
				return ;
			}else if(label.displayId==8){
				label.displayArea.X=anchors[0,4,0]-1;label.displayArea.Y=anchors[0,4,1]-17;
				label.displayArea.Width=70;label.displayArea.Height=16;
				return ;
			}else if(label.displayId==9){
				label.displayArea.X=anchors[1,4,0]-1;label.displayArea.Y=anchors[1,4,1]+70;
				label.displayArea.Width=70;label.displayArea.Height=16;
				return ;
			}else if(label.displayId==10){
				label.displayArea.X=anchors[2,4,0]+2;label.displayArea.Y=anchors[2,4,1]+70;
				label.displayArea.Width=70;label.displayArea.Height=16;
				return ;
			}else if(label.displayId==11){
				label.displayArea.X=anchors[3,4,0]-1;label.displayArea.Y=anchors[3,4,1]-17;
				label.displayArea.Width=70;label.displayArea.Height=16;
				return ;
			}else if(label.displayId==12){
				label.displayArea.X=anchors[0,4,0]+75;label.displayArea.Y=anchors[0,4,1]-37;
				label.displayArea.Width=45;label.displayArea.Height=12;
				return ;
			}else if(label.displayId==13){
				label.displayArea.X=anchors[1,4,0]-47;label.displayArea.Y=anchors[1,4,1]-39;
				label.displayArea.Width=45;label.displayArea.Height=12;
				return ;
			}else if(label.displayId==14){
				label.displayArea.X=anchors[2,4,0]-25;label.displayArea.Y=anchors[2,4,1]+91;
				label.displayArea.Width=45;label.displayArea.Height=12;
				return ;
			}else if(label.displayId==15){
				label.displayArea.X=anchors[3,4,0]+68;label.displayArea.Y=anchors[3,4,1]+93;
				label.displayArea.Width=45;label.displayArea.Height=12;
				return ;
			}else if(label.displayId==2){
				label.displayArea.X=200;label.displayArea.Y=200;
				label.displayArea.Width=300;label.displayArea.Height=30;
				return ;
			}else if(label.displayId==3){
				label.displayArea.X=230;label.displayArea.Y=230;
				label.displayArea.Width=300;label.displayArea.Height=30;
				return ;
			}else if(label.displayId==4){
				label.displayArea.X=230;label.displayArea.Y=230;
				label.displayArea.Width=300;label.displayArea.Height=30;
				return ;
			}
		}//end function ArrangeTextBox
		////////////////////////////////////////////////////////////
		public Point LocateMarker(SpriteEntry entry){
			// Ids 275 to 278 map to sides 0 to 3 relative to column 4; any other id returns (0,
			// 0).
			Point point=new Point(0, 0);
			if(entry.displayId==275){
				point=new Point(anchors[0,4,0]+75,anchors[0,4,1]-23);
			}else if(entry.displayId==276){
				point=new Point(anchors[1,4,0]-25,anchors[1,4,1]-25);
			}else if(entry.displayId==277){
				point=new Point(anchors[2,4,0]-25,anchors[2,4,1]+73);
			}else if(entry.displayId==278){
				point=new Point(anchors[3,4,0]+68,anchors[3,4,1]+73);
			}
			return point;
		}//end function LocateMarker
		////////////////////////////////////////////////////////////
		public Point LocateDie(Die die){
			// Only ids 10 and 11 have a position; others get (0, 0).
			Point point=new Point(0, 0);
			if(die.displayId==10){
				point=new Point(200,286);return point;
			}else if(die.displayId==11){
				point=new Point(222, 286);return point;
			}
			return point;
		}//end function LocateDie
		////////////////////////////////////////////////////////////
		public Point LocateAnchor(AnimatedSprite sprite){
			// Fixed screen points per id; unlisted ids return (0, 0).
			Point point=new Point(0, 0);
			if(sprite.displayId==1){
				point=new Point(340, 248);return point;
			}else if(sprite.displayId==2){
				point=new Point(345, 284);return point;
			}else if(sprite.displayId==3){
				point=new Point(366, 307);return point;
			}else if(sprite.displayId==4){
				point=new Point(386, 295);return point;
			}else if(sprite.displayId==5){
				point=new Point(366, 283);return point;
			}else if(sprite.displayId==6){
				point=new Point(347, 295);return point;
			}else if(sprite.displayId==12){
				point=new Point(250, 287);return point;
			}else if(sprite.displayId==13){
				point=new Point(250, 298);return point;
			}if(sprite.displayId==26){
				point=new Point(208, 199);return point;
			}else if(sprite.displayId==43){
				point=new Point(270, 311);return point;
			}else if(sprite.displayId==44){
				point=new Point(408, 220);return point;
			}else if(sprite.displayId==45){
				point=new Point(270, 188);return point;
			}else if(sprite.displayId==46){
				point=new Point(185, 220);return point;
			}
			return point;
		}//end function LocateAnchor
		////////////////////////////////////////////////////////////
		public Point LocateCell(int side,Column column){
			// side must be 0 to 3 and the column value 0 to 7, or the array index throws.
			Point point=new Point(anchors[side,(int)column,0], anchors[side,(int)column,1]);
			return point;
		}//end function
		////////////////////////////////////////////////////////////
		public Point LocateSlot(TileSprite tile){
			// Ids below 14, or 275 and above, fall through with side 0 and column 0.
			int side= 0;
			int column= 0;
			// Ids are banded: 14 to 26 and 27 to 42 return fixed points, then successive bands
			// step through sides 0 to 3 for column 0, then 1, then 2; id 120 falls in the 119 to
			// 134 band, giving side 1, column 1 and anchor (405+157, 254-220-24) = (562, 10).
			if(tile.displayId>=14){
				if(tile.displayId<27){
					return new Point(200, 250);
				}else if(tile.displayId<43){
					return new Point(213, 203);
				}else if(tile.displayId<61){
					side= 0;column= 0;
				}else if(tile.displayId<75){
					side= 1;column= 0;
				}else if(tile.displayId<89){
					side= 2;column= 0;
				}else if(tile.displayId<103){
					side= 3;column= 0;
				}else if(tile.displayId<119){
					side= 0;column= 1;
				}else if(tile.displayId<135){
					side= 1;column= 1;
				}else if(tile.displayId<151){
					side= 2;column= 1;
				}else if(tile.displayId<167){
					side= 3;column= 1;
				}else if(tile.displayId<194){
					side= 0;column= 2;
				}else if(tile.displayId<221){
					side= 1;column= 2;
				}else if(tile.displayId<248){
					side= 2;column= 2;
				}else if(tile.displayId<275){
					side= 3;column= 2;
				}
			}
			Point point= new Point(anchors[side, column, 0], anchors[side, column, 1]);
			// Column 2 on the right and left sides is nudged 3 pixels toward the centre.
			if(column==2){
				if(side==1){
					point.X-=3;
				}else if(side==3){
					point.X+=3;
				}
			}
			return point;
		}//end function
		////////////////////////////////////////////////////////////
	}//end class WindowLayout

	public class ComponentList{
		private int count;
		/// <summary>
		/// items is indexed by displayId, so every id stored must be below the allocated size;
		/// order maps a walk position to an items slot and sets the update, draw and input order.
		/// </summary>
		private DisplayBase[] items;
		private int[] order;
		/// <summary>
		/// One lock guards items and order in every method except Allocate and DescribeAll.
		/// </summary>
		private Object syncRoot=new Object();
		public ComponentList(){
			this.count=0;
			this.items=null;
			this.order=null;
		}//end constructor

		public virtual void Allocate(int size){
			// Arrays are replaced only when the size changes; in every case all slots are emptied
			// and order is reset to identity, discarding earlier SetOrder calls. Items held before
			// are dropped without Reset or Suspend.
			if(this.count!=size){
				this.items=new DisplayBase[size];
				this.order=new int[size];
				this.count=size;
			}
			for(int i=0;i<size;i++){
				this.items[i]=null;
				this.order[i]=i;
			}
		}//end function Allocate
		public virtual void Update(double elapsed){
			// Nothing runs before Allocate, since count starts at zero.
			if(this.count <= 0){
				return ;
			}
			try{
				int i;
				Monitor.Enter(this.syncRoot);try{
					for(i=0; i<this.count; i++){
						if(this.items[this.order[i]] != null){
							this.items[this.order[i]].Update(elapsed);
						}
					}//end for
				}finally{Monitor.Exit(this.syncRoot);}
			}catch(Exception ex){
				// Failures are logged with the list and method name and then rethrown.
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}finally{}
		}//end function Update
		public virtual void DrawSprites(){
			if(this.count <= 0){
				return ;
			}
			try{
				int i;
				Monitor.Enter(this.syncRoot);try{
					for(i=0; i<this.count; i++){
						if(this.items[this.order[i]] != null){
							this.items[this.order[i]].DrawSprite();
						}
					}//end for
				}finally{Monitor.Exit(this.syncRoot);}
			}catch(Exception ex){
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}finally{}
		}//end function DrawSprites
		public virtual void DrawTexts(){
			if(this.count <= 0){
				return ;
			}
			try{
				int i;
				Monitor.Enter(this.syncRoot);try{
					for(i=0; i<this.count; i++){
						if(this.items[this.order[i]] != null){
							this.items[this.order[i]].DrawText();
						}
					}//end for
				}finally{Monitor.Exit(this.syncRoot);}
			}catch(Exception ex){
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}finally{}
		}//end function DrawTexts
		public virtual void SetOrder(int position,int index){
			try{
				Monitor.Enter(this.syncRoot);try{
					// Two positions may point to the same slot; that item is then visited twice
					// per pass.
					this.order[position]=index;
				}finally{Monitor.Exit(this.syncRoot);}
			}catch(Exception ex){
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}finally{}
		}//end function SetOrder
		////////////////////////////////////////////////////////////////
		public virtual bool Contains(DisplayBase display){
			bool result;
			Monitor.Enter(this.syncRoot);
			// True when any display occupies this id's slot, not only this same instance.
			try{result=!(this.items[display.displayId]==null);
			}finally{
				Monitor.Exit(this.syncRoot);
			}
			return result;
		}//end function Contains

		public virtual void Add(DisplayBase display){
			Monitor.Enter(this.syncRoot);
			try{
				// An empty slot takes the display; a different occupant is reset, suspended and
				// replaced; re-adding the same display just enables it again. The new display is
				// enabled in every case.
				if(this.items[display.displayId]==null){
					this.items[display.displayId]=display;
					display.Enable();
				}else if(this.items[display.displayId]!=display){
					DisplayBase oldItem=this.items[display.displayId];
					oldItem.Reset();
					oldItem.Suspend();

					this.items[display.displayId]=display;
					display.Enable();
				}else{
					display.Enable();
				}
			}finally{
				Monitor.Exit(this.syncRoot);
			}
		}//end function Add
		
		public virtual void Remove(DisplayBase display) {
			if(display == null){
				return ;
			}
			Monitor.Enter(this.syncRoot);
				try{     
				// Only the exact instance held in the slot is removed; another display with the
				// same id is ignored.
				if(display != this.items[display.displayId]){
					return ;
				}    
				// The display is reset here and again below through the slot, then suspended, and
				// its slot cleared.
				display.Reset();
			   
				if(this.items[display.displayId] != null){
					this.items[display.displayId].Reset();
					this.items[display.displayId].Suspend();
					this.items[display.displayId]=null;
				}
			}finally{
				Monitor.Exit(this.syncRoot);
			}
		}//end function Remove
		
		public virtual void RemoveAt(int index) {
			Monitor.Enter(this.syncRoot);
				try{     
				if(this.items[index] != null){
					this.items[index].Reset();
					this.items[index].Suspend();
					this.items[index]=null;
				}
			}finally{
				Monitor.Exit(this.syncRoot);
			}
		}//end function RemoveAt
		
		public virtual void ClearAll() {
			int num;
			Monitor.Enter(this.syncRoot);
			try{
				// Walks slots by index, ignoring order.
				for(num=0;num<this.count;num++){
					if(this.items[num] != null){
						this.items[num].Reset();
						this.items[num].Suspend();
						this.items[num]=null;
					}
				}
			}finally{
				Monitor.Exit(this.syncRoot);
			}
		}//end function ClearAll

		public virtual GameData.UpdateResult HandleInput(Placement placement){
			// Each input pass returns the result of the last item it visited, stopping early at
			// the first Finish; an empty list, or one with no items, returns Continue.
			GameData.UpdateResult result=GameData.UpdateResult.Continue;
			if(this.count > 0){
				try{
					int i;
					Monitor.Enter(this.syncRoot);try{
						for(i=0; i<this.count; i++){
							if(this.items[this.order[i]] != null){
								result=this.items[this.order[i]].Evaluate(placement);
								if(result==GameData.UpdateResult.Finish){
									break;
								}
							}
						}//end for
					}finally{Monitor.Exit(this.syncRoot);}
				}catch(Exception ex){
					ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
					throw ex;
				}finally{}
			}
			return result;
		}//end function HandleInput
		public virtual GameData.UpdateResult ProcessUpdate(Placement placement){
			GameData.UpdateResult result=GameData.UpdateResult.Continue;
			if(this.count > 0){
				try{
					int i;
					Monitor.Enter(this.syncRoot);try{
						for(i=0; i<this.count; i++){
							if(this.items[this.order[i]] != null){
								result=this.items[this.order[i]].Process(placement);
								if(result==GameData.UpdateResult.Finish){
									break;
								}
							}
						}//end for
					}finally{Monitor.Exit(this.syncRoot);}
				}catch(Exception ex){
					ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
					throw ex;
				}finally{}
			}
			return result;
		}//end function ProcessUpdate
		public virtual GameData.UpdateResult HandleClick(Point point){
			GameData.UpdateResult result=GameData.UpdateResult.Continue;
			if(this.count > 0){
				try{
					int i;
					Monitor.Enter(this.syncRoot);try{
						for(i=0; i<this.count; i++){
							if(this.items[this.order[i]] != null){
								result=this.items[this.order[i]].HandleClick(point);
								if(result==GameData.UpdateResult.Finish){
									break;
								}
							}
						}//end for
					}finally{Monitor.Exit(this.syncRoot);}
				}catch(Exception ex){
					ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
					throw ex;
				}finally{}
			}
			return result;
		}//end function HandleClick
		
		public virtual void DescribeAll() {
			// Runs without the lock, unlike the other passes.
			for(int i=0;i<this.count;i++){
				if(this.items[this.order[i]] != null){
					this.items[this.order[i]].Describe();
				}
			}
		}//end function DescribeAll
	}//end class ComponentList

	public class ComponentGroup : ComponentList{
		public ComponentGroup(){
		}
	}//end class ComponentGroup

	public class Widget {
		/// <summary>
		/// Drawn by DrawSprites (pictures and tooltips) and DrawTexts (labels and tooltips); all
		/// three lists are updated every frame.
		/// </summary>
		public PictureList pictures;
		public ComponentGroup labels;
		public WidgetList tooltips;
		protected bool enabled;
		/// <summary>
		/// When set, Toggle flips visibility; otherwise Toggle only shows. It starts false.
		/// </summary>
		protected bool toggleMode;
		protected bool visible;

		public virtual void SetEnabled(bool value){
			this.enabled=value;
		}//end function SetEnabled
		
		public virtual bool IsEnabled(){
			return this.enabled;
		}//end function IsEnabled
		
		public Widget(){
			this.pictures=new PictureList();
			this.labels=new ComponentGroup();
			this.tooltips=new WidgetList();
			// A new widget ignores input until enabled, but is visible.
			this.enabled=false;
			this.visible=true;
		}//end constructor

		public virtual void Reset(){
		}//end function Reset

		public virtual void OnLoad(){
		}
		public virtual void OnUnload(){
		}

		public virtual void Show() {
			this.visible=true;
		}//end function Show

		public virtual void Toggle(){
			if(this.toggleMode){
				this.visible=!this.visible;
			}else{
				this.visible=true;
			}
		}
		
		public virtual void Update(double elapsed){
			if(this.enabled){
				// Input is read only while enabled: a Key placement goes to HandleKey, a Command
				// to HandleCommand, a Cancel pushes a Cancel op to the view controller, and a
				// mouse move calls Select with the cursor position.
				Placement placement=Game.mouse.GetPlacement();
				if(placement != null){
					if(placement.Kind==Board.Key){
						this.HandleKey(placement);
					}else if(placement.Kind==Board.Command){
						this.HandleCommand(placement);
					}else if(placement.Kind==Board.Cancel){
						Game.viewController.PushCommand(GameData.OpCode.Cancel);
					}
				}
				if(Game.mouse.moved){
					this.Select(Game.mouse.GetPosition());
				}
			}//end if
			// Child lists update even while disabled or hidden.
			this.pictures.Update(elapsed);
			this.tooltips.Update(elapsed);
			this.labels.Update(elapsed);
		}
		
		public virtual void DrawSprites() {
			if(!this.visible){
				return ;
			}
			this.pictures.DrawSprites();
			this.tooltips.DrawSprites();
		}//end function DrawSprites

		public virtual void DrawTexts() {
			if(!this.visible){
				return ;
			}
			this.labels.DrawTexts();
			this.tooltips.DrawTexts();
		}//end function DrawTexts

		public virtual GameData.UpdateResult HandleKey(Placement placement){
			// The default handlers do nothing; subclasses override them.
			return GameData.UpdateResult.Continue;
		}//end function HandleKey

		public virtual void HandleCommand(Placement placement){
		}//end function HandleCommand

		public virtual void Select(Point point){
		}
	}//end class Widget

public class WidgetList : ComponentList{
	public WidgetList(){
	}
}//end class WidgetList

public class CompositeWidget : Widget{
	public Widget headerPart;
	public Widget bodyPart;
	public Widget footerPart;
	public Widget mainPart;

	public override void SetEnabled(bool value){
		// Only mainPart gets the enabled flag; the other parts keep their own.
		this.enabled=value;
		this.mainPart.SetEnabled(value);
	}//end function SetEnabled

	public override bool IsEnabled(){
		return this.enabled;
	}//end function IsEnabled

	public CompositeWidget(){
		// The four parts are the script runtime's slot objects taken at construction, so anything
		// else holding those slots sees the same state changes.
		this.headerPart=Game.scriptRuntime.Slots[0];
		this.bodyPart=Game.scriptRuntime.Slots[1];
		this.footerPart=Game.scriptRuntime.Slots[2];
		this.mainPart=Game.scriptRuntime.MainSlot;
	}//end constructor

	public override void Reset(){
		// Outside the Running phase Reset does nothing, leaving parts and flags as they are;
		// otherwise all four parts are reset, then this widget is enabled and toggle mode turned
		// on so Toggle flips visibility.
		if(Game.sceneManager.State != GamePhase.Running){
			return ;
		}
		this.headerPart.Reset();
		this.bodyPart.Reset();
		this.footerPart.Reset();
		this.mainPart.Reset();
		this.enabled = true;
		this.toggleMode = true;
	}//end function Reset

	public override void OnLoad(){
	}//end function OnLoad

	public override void Update(double elapsed){
		// Hidden means no input handling, no child list update and no part update.
		if(!this.visible){
			return ;
		}
		// base.Update reads mouse input and dispatches it through the overridden handlers below,
		// all of which forward to mainPart.
		base.Update(elapsed);

		this.headerPart.Update(elapsed);
		this.bodyPart.Update(elapsed);
		this.footerPart.Update(elapsed);
		this.mainPart.Update(elapsed);
	}//end function Update

	public override void DrawSprites() {
		if(!this.visible){
			return ;
		}
		// Only the four parts are drawn, in header, body, footer, main order, so main draws last;
		// this widget's own picture, tooltip and label lists are not drawn here.
		this.headerPart.DrawSprites();
		this.bodyPart.DrawSprites();
		this.footerPart.DrawSprites();
		this.mainPart.DrawSprites();
	}//end function DrawSprites

	public override void DrawTexts() {
		if(!this.visible){
			return ;
		}
		this.headerPart.DrawTexts();
		this.bodyPart.DrawTexts();
		this.footerPart.DrawTexts();
		this.mainPart.DrawTexts();
	}//end function DrawTexts

	public override GameData.UpdateResult HandleKey(Placement placement){
		// Returns mainPart's key result; base.Update does not use it.
		return this.mainPart.HandleKey(placement);
	}//end function HandleKey

	public override void HandleCommand(Placement placement){
		this.mainPart.HandleCommand(placement);
	}

	public override void Select(Point point){	
		this.mainPart.Select(point);
	}
}//end class CompositeWidget
}//end namespace Mahjong
