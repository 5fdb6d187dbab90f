/*
 * Runs the manual-play player's decisions: each method shows the hand through Game.tileTable, sets
 * an action-button mask on Game.actionScene, then polls Game.viewController for a command or a
 * clicked tile every few frames until a choice is made or the view closes. Decide handles the
 * own-turn draw, DecideWin handles another seat's discard, ChooseDiscard a turn with no drawn
 * tile, and they hand off to SelectKan, SelectChi or WaitForInput for a second pick. Choices land
 * either in player.action/actionTile/actionExtra or in the inherited
 * resultKind/resultTile/resultExtra and callTiles, and the decision methods return player.action.
 * TryPrepareKan may reorder the hand and set player.KanPending, which later steps read.
 */
using System;

namespace Mahjong
{
	public class TurnController:TilePool
	{

		/// <summary>
		/// Scratch copies of the 14 hand slots. handTiles is rewritten before each display and also
		/// carries MarkChiTiles' marks into SelectChi; workTiles holds SelectChi's second-pick
		/// display so those marks survive a restart.
		/// </summary>
		private int[]			handTiles;
		private int[]			workTiles;

		public TurnController()
		{

			this.handTiles			= new int[ 14 ];
			this.workTiles			= new int[ 14 ];
		}

		public override string GetName( int tile )
		{
			return advisor.FormatTileInfo( tile );
		}
		/// <summary>
		/// Returns null unless deposits are pending and the discard-viewing ability is on; only
		/// then is the advisor's minimum safety for the tile turned into text.
		/// </summary>
		public override string GetTileSafetyText( int tile )
		{
			string				text;

			text = null;
			if(( this.table.PendingDeposits > 0 ))
			{
				if(( Game.abilities.CanSeeDiscards ))
				{
					int			safety;

					safety = advisor.GetMinSafety( tile );
					text = ( "牌安全値 = " + safety );
				}

			}

			return text;

		}
		public override GameData.PlayMode GetPlayMode()
		{
			return GameData.PlayMode.Manual;
		} 
		public override void OnEnter( GameTable gameTable, FogSource seatPlayer )
		{




			base.OnEnter( gameTable, seatPlayer );


			// The advisor is set up for this seat after the base class has handled entry.
			advisor.Initialize( seatPlayer, ArrangeMode.Estimated, false );


		}
		public override void OnExit( FogSource seatPlayer )
		{
			base.OnExit( seatPlayer );
			
			// Restores the default 769 mask, the same one every decision method sets when it
			// finishes.
			Game.actionScene.SetButtonMask( 769 );
			Game.actionScene.SetRemainingUses( settings.AdjustedOffsetY );
			return;
		}

		public override MahjongCore.CallState Decide( int tile )
		{
			try
			{
				Game.viewController.SetWaitKey( GameData.OpCode.None );
				MahjongCore.CallState result = MahjongCore.CallState.Pass;
				int buttons = 769;
				// The kind used by the Can* checks; for example, tile 75 gives 75 % 64 = 11.
				int tileKind = tile % 64;

				this.SetRiichiState( tile, this.riichiState );

				this.player.Arrange = ArrangeMode.Estimated;
				int index = this.drawnTile;

				DiscardCandidate candidate = advisor.GetCandidate( index, 0 );

				candidate.LogState( 0, this.player );


				// seatWindTile stays 0 unless the hand mode is non-negative and the special
				// ability is held; the hand-marking loop below stops at kind 0, so a zero here
				// marks no hand entry.
				int seatWindTile = 0;
				if(( this.hand.mode >= 0 ))
				{
					if(( Game.abilities.HasSpecialAbility ))
					{
						seatWindTile = candidate.SeatWind;
					}
				}

				// Cleared so that only TryPrepareKan or SelectKan during this call can leave a kan
				// pending.
				this.player.KanPending = false;

				// Under riichi the hand is fixed: only tsumo or a kan are offered, and if neither
				// applies the drawn tile is discarded without waiting.
				if(( this.riichiState != MahjongCore.CallState2.None ))
				{
					bool			shown = false;
					bool			canWin = false;


					if(( this.player.CanTsumo( tileKind ) ))
					{
						// The mask is built by addition here; 769 has neither bit 32 nor bit 8
						// set, so 769 + 32 = 801 is the same as ORing them.
						buttons = buttons + 32;
						shown = true;
						canWin = true;
					}
					else if(( this.player.CanPon( tileKind ) ))
					{
						buttons = buttons + 8;
						shown = true;
						// May move the kan tile to the end of the hand and set KanPending when the
						// settings flag allows it.
						this.TryPrepareKan( 1, tile );
					}

					this.hand.CopyTiles( this.handTiles );
					Game.tileTable.ShowTopScores( this.handTiles, this.drawnTile + 2048 );

					Game.actionScene.SetButtonMask( buttons );

					if(( shown ))
					{
						Game.actionScene.SetButtonMask( buttons );
						Game.viewController.SetWaitKey( GameData.OpCode.None );
						// Each pass reads a command first and looks at a clicked tile only when no
						// command arrived, then waits 20 frames; Menu aborts the mode but keeps
						// polling, and the loop ends through a break or the view closing.
						while(( !Game.viewController.IsClosing() ))
						{
							GameData.OpCode command = Game.viewController.ReadCommand();
							if(( command != GameData.OpCode.None ))
							{
								if(( command == GameData.OpCode.Menu ))
								{
									Game.viewController.AbortMode();
								}
								else if(( command == GameData.OpCode.Status ))
								{
									Game.abilities.ApplySimpleAbility( this.player );
								}
								else if(( command == GameData.OpCode.Kan ))
								{
									// SelectKan with count 1 picks the first kind listed as a
									// closed kan without asking; a negative result falls back to
									// discarding the drawn tile.
									if(( this.SelectKan( 1, 1, 
										tile ) < 0 ))
									{
										this.resultKind = MahjongCore.CallState.Discard;
										this.resultTile = tile;
										this.resultExtra = 0;
									}
									// The loop ends either way; KanPending only decides whether
									// the Flash effect stage is set first.
									if(( !this.player.KanPending ))
									{
										break;
									}
									this.player.SetEffectStage( CallKind.Flash );
									break;
								}
								else if(( command == GameData.OpCode.Tsumo ))
								{
									this.resultKind = MahjongCore.CallState.Tsumo;
									this.resultTile = 0;
									this.resultExtra = 0;


									// 512 is a multiple of 64, so the kind survives: 75 becomes
									// 587, and 587 % 64 is still 11.
									this.drawnTile = this.drawnTile + 512;

									break;
								}
							}
							else
							{
								int clicked = Game.viewController.ReadSelectedTile();
								if(( clicked > 0 ))
								{
									// A discard under riichi is written straight to player.action;
									// if a win was offered, choosing to discard marks the player
									// IsFuriten.
									this.player.action = MahjongCore.CallState.Discard;
									this.player.actionTile = clicked;
									this.player.actionExtra = 0;
									if(( !canWin ))
									{
										break;
									}
									this.player.IsFuriten = true;
									break;
								}
							}
							FrameWait.WaitWithInput( 20 );
						}
					}
					else
					{
						// Neither tsumo nor kan is possible, so the drawn tile is discarded
						// automatically.
						this.player.action = MahjongCore.CallState.Discard;
						this.player.actionTile = this.drawnTile;
						this.player.actionExtra = 0;
					}
				}
				else
				{
					// The outer loop rebuilds the mask and display each time the inner poll loop
					// ends without done, for example after a cancelled riichi pick or a cancelled
					// kan choice. buttons is never reset, so bits set on an earlier pass stay set.
					bool			done = false;
					while(( !Game.viewController.IsClosing() && !done ))
					{
						if(( this.player.CanRiichi() ))
						{
							buttons |= 16;
						}
						if(( this.player.CanTsumo( tileKind ) ))
						{
							buttons |= 32;
						}
						int			kanKind = 0;
						int			kanCount = 0;
						int			count;

						// When both kinds exist, kanKind ends as 2 and kanCount is their sum; one
						// closed and one added kan give kanKind 2 and kanCount 2, which sends
						// SelectKan into its interactive path.
						if(( (count = this.player.GetClosedKanCount()) != 0 ))
						{
							buttons |= 8;
							kanKind = 1;
							kanCount = count;
						}
						if(( (count = this.player.GetAddedKanCount()) != 0 ))
						{
							buttons |= 8;
							kanKind = 2;
							kanCount += count;


						}

						// The effect stage is reset only when no stop turns remain, no stop is
						// held and no kan is pending.
						if(( this.player.StopTurns <= 0 && !this.player.StopHeld && !this.player.KanPending ))
						{
							this.player.SetEffectStage( CallKind.None );
						}

						// A kan is prepared in advance only when exactly one candidate exists.
						if(( kanCount == 1 ))
						{
							this.TryPrepareKan( kanKind, tile );
						}

						Game.actionScene.SetButtonMask( buttons );
						Game.viewController.SetWaitKey( GameData.OpCode.None );
						this.hand.CopyTiles( this.handTiles );
						// Every entry up to the first empty (kind 0) slot gets 2048 added, and
						// entries whose kind matches seatWindTile also get 16384 ORed in; 75
						// becomes 2123, or 18507 when kind 11 is the seat wind tile.
						for( int i = 0; i < 14; i++ )
						{
							int			kind = ( this.handTiles[i] % 64 );
							if(( kind == 0 ))
							{
								break;
							}

							this.handTiles[i] = this.handTiles[i] + 2048;
							if(( ( seatWindTile != 0 ) && ( kind == seatWindTile ) ))
							{
								this.handTiles[i] |= 16384;
							}
						}
						int drawnCode = this.drawnTile + 2048;
						if(( ( this.drawnTile % 64 ) == seatWindTile ))
						{
							drawnCode |= 16384;
						}
						Game.tileTable.ShowTopScores( this.handTiles, drawnCode );

						while(( !Game.viewController.IsClosing() ))
						{
							GameData.OpCode command = Game.viewController.ReadCommand();
							if(( command != GameData.OpCode.None ))
							{
								int			selected;

								if(( command == GameData.OpCode.Menu ))
								{
									Game.viewController.AbortMode();
								}
								else if(( command == GameData.OpCode.Status ))
								{
									Game.abilities.ApplySimpleAbility( this.player );
								}
								else if(( command == GameData.OpCode.Riichi ))
								{
									// Riichi sets a double or normal riichi state for the pick and
									// clears it again afterwards; a cancel (-1) or no pick leaves
									// done false, so the outer loop redraws the options.
									this.resultKind = MahjongCore.CallState.Riichi;
									this.resultExtra = 0;
									if(( this.player.IsFirstTurn ))
									{
										this.SetRiichiState( tile, MahjongCore.CallState2.DoubleRiichi );
									}
									else
									{
										this.SetRiichiState( tile, MahjongCore.CallState2.Riichi );
									}
									selected = this.WaitForInput();
									this.SetRiichiState( tile, MahjongCore.CallState2.None );
									if(( selected <= 0 ))
									{
										break;
									}
									this.resultTile = selected;
									done = true;
									break;
								}
								else if(( command == GameData.OpCode.Kan ))
								{
									// SelectKan returns 1 on cancel, which redraws the options; -1
									// when no kan could be formed, which falls back to discarding
									// the drawn tile; and 0 on success.
									selected = this.SelectKan( kanKind, kanCount, tileKind );
									if(( selected == 1 ))
									{
										break;
									}
									else if(( selected < 0 ))
									{
										this.resultKind = MahjongCore.CallState.Discard;
										this.resultTile = tile;
										this.resultExtra = 0;
									}

									done = true;


									if(( !this.player.KanPending ))
									{
										break;
									}
									this.player.SetEffectStage( CallKind.Flash );
									break;
								}
								else if(( command == GameData.OpCode.Tsumo ))
								{
									this.resultKind = MahjongCore.CallState.Tsumo;
									this.resultTile = 0;
									this.resultExtra = 0;


									this.drawnTile = this.drawnTile + 512;

									done = true;
									break;
								}
							}
							else
							{
								int clicked = Game.viewController.ReadSelectedTile();
								if(( clicked > 0 ))
								{


									// Discarding while a prepared kan is pending undoes it through
									// the wall and the hand before the loop ends.
									this.resultKind = MahjongCore.CallState.Discard;
									this.resultTile = clicked;
									this.resultExtra = 0;
									done = true;
									if(( !this.player.KanPending ))
									{
										break;
									}
									this.player.KanPending = false;
									Game.tileWall.NormalizeRinshanTile();
									this.hand.RevertKan();
									this.hand.ResetCalls( 0 );
									break;
								}
							}
							FrameWait.WaitWithInput( 20 );
						}

					}
				}

				Game.actionScene.SetButtonMask( 769 );

				// The value returned is player.action; the resultKind writes above do not change
				// it.
				result = this.player.action;

				return result;
			}
			catch(System.Exception exceptionVariable)
			{
				// Logs the class and method name, then rethrows so callers still see the failure.
				ErrorLog.Write( this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name );
				throw exceptionVariable;
			}
		}

		/// <summary>
		/// Acts only when bit 1 of settings.CurrentFlags is set and the hand mode matches the call:
		/// mode 0 with a drawn tile, or mode 1 with tile 0 as from ChooseDiscard. It takes the
		/// lowest index with a nonzero entry in the closed (kind 1) or added (kind 2) kan table,
		/// with index 0 counting as none, reorders the hand around that tile, and lets the wall
		/// decide whether the kan is pending. On success it sets the Reach effect and refreshes all
		/// views.
		/// </summary>
		private void TryPrepareKan( int kind, int tile )
		{

			if(( (this.settings.CurrentFlags & 1u) != 0u ))
			{
				if(( ( this.hand.mode == 0 && tile != 0 ) || ( this.hand.mode == 1 && tile == 0 ) ))
				{
					int			index;

					int			kanTile = 0;

					if(( kind == 1 ))
					{
						for( index = 0; index < 47; index++ )
						{
							if(( this.hand.closedKanTiles[index] != 0 ))
							{
								kanTile = index;
								break;
							}
						}
					}
					else if(( kind == 2 ))
					{
						for( index = 0; index < 47; index++ )
						{
							if(( this.hand.addedKanTiles[index] != 0 ))
							{
								kanTile = index;
								break;
							}
						}
					}

					if(( kanTile != 0 ))
					{
						// The drawn tile is in the hand only while it is sorted; one kan tile is
						// taken out before the sort and appended after it, so it ends up last.
						if(( tile != 0 ))
						{
							this.hand.Add( tile );
						}
						this.hand.Remove( kanTile );
						this.hand.Sort();
						this.hand.Add( kanTile );
						if(( tile != 0 ))
						{
							this.hand.Remove( tile );
						}

						this.player.KanPending = Game.tileWall.TryKanOnTail( this.player );
						if(( this.player.KanPending ))
						{
							this.player.SetEffectStage( CallKind.Reach );
							this.table.RefreshAllViews();
						}
					}

				}
			}
			return;
		}

		/// <summary>
		/// Returns 0 after writing callTiles and setting player.action to ClosedKan or AddedKan, 1
		/// when the player cancels the interactive pick, and -1 with action KanFailed and
		/// actionTile = tile when no index in 1..46 was chosen.
		/// </summary>
		private int SelectKan( int kind, int count, int tile )
		{
			int[]			marks;

			int			index;
			// 3 + 42 + 2 = 47 entries, one for each kind index used by the 47-entry kan tables.
			marks = new int[ ( 3 + 42 + 2 ) ];
			for( index = 0; index < 47; index++ )
			{
				marks[index] = 0;
			}
			int			selected = 0;

			// With more than one candidate the player clicks a tile; otherwise the first listed
			// index of the given kind is used.
			if(( count > 1 ))
			{
				bool			done = false;

				while(( !Game.viewController.IsClosing() && !done ))
				{
					this.hand.CopyTiles( this.handTiles );
					// Slot 13 is overwritten with the tile's kind so it is marked and shown as the
					// extra tile; from ChooseDiscard the tile is 0, so the slot becomes 0.
					this.handTiles[13] = tile % 64;
					for( int i = 0; i < 14; i++ )
					{
						int kindIndex = MahjongCore.Rules.Normalize( this.handTiles[i] );
						if(( kindIndex != 0 ))
						{
							if(( this.hand.closedKanTiles[kindIndex] != 0 ))
							{
								// Entries whose kind is a kan candidate get 3072 ORed in, and
								// marks records which table the kind came from; when both tables
								// list it, the added kan (2) wins because it is written last.
								this.handTiles[i] |= 3072;
								marks[kindIndex] = 1;
							}
							if(( this.hand.addedKanTiles[kindIndex] != 0 ))
							{
								this.handTiles[i] |= 3072;
								marks[kindIndex] = 2;
							}
						}
					}

					Game.actionScene.SetButtonMask( 769 );
					Game.tileTable.ShowTopScores( this.handTiles, this.handTiles[13] );
					while(( !Game.viewController.IsClosing() ))
					{
						GameData.OpCode command = Game.viewController.ReadCommand();
						if(( command != GameData.OpCode.None ))
						{
							if(( command == GameData.OpCode.Menu ))
							{
								Game.viewController.AbortMode();
							}
							else if(( command == GameData.OpCode.Status ))
							{
								Game.abilities.ApplySimpleAbility( this.player );
							}
							else if(( command == GameData.OpCode.Cancel ))
							{
								return 1;
							}
							else if(( command == GameData.OpCode.Next ))
							{
								done = true;
								break;
							}
						}

						selected = Game.viewController.ReadSelectedTile();
						if(( selected > 0 ))
						{
							selected = MahjongCore.Rules.Normalize( selected );
							// kind is replaced by the clicked tile's mark, so clicking an unmarked
							// tile gives kind 0 and ends in the -1 result.
							kind = marks[selected];
							done = true;
							break;
						}
						FrameWait.WaitWithInput( 20 );
					}

				}
			}
			else
			{
				// With one candidate or none, the search matches TryPrepareKan's.
				this.player.actionTile = 0;
				int			search;

              if(( kind == 1 ))
				{
					for( search = 0; search < 47; search++ )
					{
						if(( this.hand.closedKanTiles[search] != 0 ))
						{
							selected = search;
							break;
						}
					}
				}
				else if(( kind == 2 ))
				{
					for( search = 0; search < 47; search++ )
					{
						if(( this.hand.addedKanTiles[search] != 0 ))
						{
							selected = search;
							break;
						}
					}
				}
			}
			if(( ( selected > 0 ) && ( selected < 47 ) ))
			{
				if(( kind == 1 ))
				{
					// A closed kan takes four meld tiles of that kind; an added kan needs only the
					// fourth, so the other slots are cleared.
					this.callTiles[0] = this.hand.GetMeldTile( 1, selected );
					this.callTiles[1] = this.hand.GetMeldTile( 2, selected );
					this.callTiles[2] = this.hand.GetMeldTile( 3, selected );
					this.callTiles[3] = this.hand.GetMeldTile( 4, selected );
					this.player.action = MahjongCore.CallState.ClosedKan;
					return 0;
				}
				else if(( kind == 2 ))
				{
					this.callTiles[0] = 0;
					this.callTiles[1] = 0;
					this.callTiles[2] = 0;
					this.callTiles[3] = this.hand.GetMeldTile( 4, selected );
					this.player.action = MahjongCore.CallState.AddedKan;
					return 0;
				}
			}

			this.player.actionTile = tile;
			this.player.action = MahjongCore.CallState.KanFailed;
			return -1;
		}
		public override MahjongCore.CallState DecideWin( FogSource discarder, int tile )
		{


			try
			{


				Game.viewController.SetWaitKey( GameData.OpCode.None );
				Game.viewController.ReadSelectedTile();
				MahjongCore.CallState		result = MahjongCore.CallState.Pass;
				this.player.action = result;
				// With the ignore-calls toggle on, the method passes without showing anything.
				if(( Game.actionScene.GetIgnoreCallsToggle() == ButtonState2.On ))
				{
					return result;
				}
				int			tileKind = MahjongCore.Rules.Normalize( tile );
				int			buttons = 769;
				bool		shown = false;
				bool		canWin = false;
				// Under riichi only ron is offered (769 + 192 = 961). shown is set only together
				// with canWin, so declining inside this loop always marks IsFuriten.
				if(( this.riichiState != MahjongCore.CallState2.None ))
				{
					if(( this.player.CanRon( tileKind ) ))
					{
						buttons = buttons + 192;
						canWin = true;
						shown = true;
					}

					if(( shown ))
					{
						Game.actionScene.SetButtonMask( buttons );
						// The discarder's 512 flag is set only while the prompt waits and is
						// cleared right after it.
						discarder.SetDiscardFlag( 512 );
						while(( !Game.viewController.IsClosing() ))
						{
							GameData.OpCode command = Game.viewController.ReadCommand();
							if(( command != GameData.OpCode.None ))
							{
								if(( command == GameData.OpCode.Menu ))
								{
									Game.viewController.AbortMode();
								}
								else if(( command == GameData.OpCode.Status ))
								{
									Game.abilities.ApplySimpleAbility( this.player );
								}
								else if(( ( command == GameData.OpCode.Cancel ) || ( command == GameData.OpCode.Next ) ))
								{
									this.player.action = MahjongCore.CallState.Pass;
									this.player.actionTile = 0;
									this.player.actionExtra = 0;
									if(( !canWin ))
									{
										break;
									}
									this.player.IsFuriten = true;
									break;
								}
								else if(( command == GameData.OpCode.Ron ))
								{
									this.player.action = MahjongCore.CallState.Ron;
									this.player.actionTile = 0;
									this.player.actionExtra = 0;
									break;
								}

							}

							FrameWait.WaitWithInput( 20 );
						}
						discarder.ClearDiscardFlag( 512 );
					}

				}
				else
				{
					// Outside riichi, bit 128 is always set. Ron is offered only in hand mode 0,
					// kan and pon when the hand allows them, and chi only for a discard from the
					// seat at offset 3; if none applies, done ends the loop with action still
					// Pass.
					bool		done = false;
					while(( !Game.viewController.IsClosing() && !done ))
					{
						buttons |= 128;
						if(( this.hand.mode == 0 ))
						{
							if(( this.player.CanRon( tileKind ) ))
							{
								buttons |= 64;
								shown = true;
							}
						}
						if(( this.hand.CanKan( tileKind ) ))
						{
							buttons |= 8;
							shown = true;
						}
						if(( this.hand.CanPon( tileKind ) ))
						{
							buttons |= 4;
							shown = true;
						}
						if(( discarder.Seat == this.table.GetSeatAt( this.seat, 3 ) ))
						{
							// Tests chi and also marks handTiles, which SelectChi then shows.
							if(( this.MarkChiTiles( tileKind ) ))
							{
								buttons |= 2;
								shown = true;
							}
						}
						if(( shown ))
						{
							Game.actionScene.SetButtonMask( buttons );
							Game.viewController.SetWaitKey( GameData.OpCode.None );
							discarder.SetDiscardFlag( 512 );

							while(( !Game.viewController.IsClosing() ))
							{
								GameData.OpCode command = Game.viewController.ReadCommand();
								if(( command != GameData.OpCode.None ))
								{
									if(( command == GameData.OpCode.Menu ))
									{
										Game.viewController.AbortMode();
									}
									else if(( command == GameData.OpCode.Status ))
									{
										Game.abilities.ApplySimpleAbility( this.player );
									}
									else if(( command == GameData.OpCode.Cancel ))
									{
										this.resultKind = MahjongCore.CallState.Pass;
										this.resultTile = 0;
										this.resultExtra = 0;
										done = true;
										break;
									}
									else if(( command == GameData.OpCode.Next ))
									{
										this.resultKind = MahjongCore.CallState.Pass;
										this.resultTile = 0;
										this.resultExtra = 0;
										done = true;
										break;
									}
									else if(( command == GameData.OpCode.Ron ))
									{
										this.resultKind = MahjongCore.CallState.Ron;
										this.resultTile = 0;
										this.resultExtra = 0;
										done = true;
										break;
									}
									else if(( command == GameData.OpCode.Kan ))
									{
										this.resultKind = MahjongCore.CallState.OpenKan;
										this.resultTile = 0;
										// The claimed tile goes first, followed by meld tiles from
										// the hand: three for a kan, two for a pon with slot 3
										// cleared.
										this.callTiles[0] = tile;
										this.callTiles[1] = this.hand.GetMeldTile( 1, tile );
										this.callTiles[2] = this.hand.GetMeldTile( 2, tile );
										this.callTiles[3] = this.hand.GetMeldTile( 3, tile );
										done = true;
										break;
									}
									else if(( command == GameData.OpCode.Pon ))
									{
										this.resultKind = MahjongCore.CallState.Pon;
										this.resultTile = 0;
										this.callTiles[0] = tile;
										this.callTiles[1] = this.hand.GetMeldTile( 1, tile );
										this.callTiles[2] = this.hand.GetMeldTile( 2, tile );
										this.callTiles[3] = 0;
										done = true;
										break;
									}
									else if(( command == GameData.OpCode.Chi ))
									{
										int			chosen;

										// Only 1 means the chi was completed; any other result
										// leaves done false, and the outer loop recomputes the
										// options.
										chosen = this.SelectChi( tile );
										if(( chosen != 1 ))
										{
											break;
										}
										done = true;
										break;
									}

								}
								FrameWait.WaitWithInput( 20 );
							}

							discarder.ClearDiscardFlag( 512 );
							// After each prompt the flag is cleared and the hand redrawn, whether
							// or not a choice was made.
							this.player.RefreshHand();
						}
						else
						{
							done = true;
						}
					}
				}

				result = this.player.action;

				return result;
			}
			catch(System.Exception exceptionVariable)
			{
				ErrorLog.Write( this.ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name );
				throw exceptionVariable;
			}
		}
		/// <summary>
		/// Returns 1 when all three callTiles are set, 2 on Cancel at the first pick, and 0 if the
		/// view closes first; cancelling the second pick only starts the first pick over.
		/// resultKind is set to Chi on every pass.
		/// </summary>
		private int SelectChi( int tile )
		{
			bool			done = false;
			int			outcome = 0;

			while(( !Game.viewController.IsClosing() && !done ))
			{
				this.resultKind = MahjongCore.CallState.Chi;
				this.resultTile = 0;
				this.resultExtra = 0;

				Game.actionScene.SetButtonMask( 1 );
				// Shows handTiles as MarkChiTiles left them, with no extra tile.
				Game.tileTable.ShowTopScores( this.handTiles, 0 );
				while(( !Game.viewController.IsClosing() ))
				{
					GameData.OpCode command = Game.viewController.ReadCommand();
					if(( command == GameData.OpCode.Menu ))
					{
						Game.viewController.AbortMode();
					}
					else if(( command == GameData.OpCode.Cancel ))
					{
						Game.actionScene.SetButtonMask( 1 );
						Game.tileTable.ShowTopScores( this.handTiles, 0 );
						outcome = 2;
						done = true;
						break;
					}

					int			clicked = Game.viewController.ReadSelectedTile();
					int			partner;

					int			slot = 0;
					if(( clicked > 0 ))
					{
						// The clicked hand tile fixes the run's order. When Compare reports the
						// claimed tile Lower, it starts the run; when it equals the clicked kind +
						// 1, for example clicked 4 and claimed 5, it sits in the middle; otherwise
						// it ends the run. slot is the callTiles index that holds the partner
						// FindNeighbor supplied.
						if(( MahjongCore.Rules.Compare( tile, clicked ) == MahjongCore.TileRelation.Lower ))
						{
							this.callTiles[0] = tile;
							this.callTiles[1] = clicked;
							this.callTiles[2] = this.hand.FindNeighbor( this.callTiles[1] );
							partner = MahjongCore.Rules.Normalize( this.callTiles[2] );
							slot = 2;
						}
						else
						{
							this.callTiles[0] = clicked;
							if(( MahjongCore.Rules.Compare( tile, MahjongCore.Rules.Normalize( clicked ) + 1 ) == MahjongCore.TileRelation.Same ))
							{
								this.callTiles[1] = tile;
								this.callTiles[2] = this.hand.FindNeighbor( this.callTiles[1] );
								partner = MahjongCore.Rules.Normalize( this.callTiles[2] );
								slot = 2;
							}
							else
							{
								this.callTiles[1] = this.hand.FindNeighbor( this.callTiles[0] );
								this.callTiles[2] = tile;
								partner = MahjongCore.Rules.Normalize( this.callTiles[1] );
								slot = 1;
							}
						}
						// When the hand offers choices for that partner kind, matching entries in
						// a fresh workTiles copy get 3072 added and the player clicks the exact
						// copy for slot; otherwise FindNeighbor's tile stays.
						if(( this.hand.HasChoices( partner ) ))
						{
							this.hand.CopyTiles( this.workTiles );
							for( int i = 0; i < 14; i++ )
							{
								int			candidate = this.workTiles[i];
								if(( MahjongCore.Rules.Compare( candidate, partner ) == MahjongCore.TileRelation.Same ))
								{
									this.workTiles[i] = this.workTiles[i] + 3072;
								}
							}
							Game.tileTable.ShowTopScores( this.workTiles, 0 );
							while(( !Game.viewController.IsClosing() ))
							{
								clicked = Game.viewController.ReadSelectedTile();
								if(( clicked > 0 ))
								{
									this.callTiles[slot] = clicked;
									done = true;
									break;
								}
								command = Game.viewController.ReadCommand();
								if(( command == GameData.OpCode.Menu ))
								{
									Game.viewController.AbortMode();
								}
								else if(( command == GameData.OpCode.Cancel ))
								{
									break;
								}
								FrameWait.WaitWithInput( 10 );
							}

						}
						else
						{
							done = true;
						}
						FrameWait.WaitWithInput( 10 );
						outcome = done ? 1 : 0;
						break;
					}

					FrameWait.WaitWithInput( 20 );
				}

			}




			return outcome;
		}
		/// <summary>
		/// Kan on another seat's discard is never prompted here; the player passes.
		/// </summary>
		public override MahjongCore.CallState DecideKan( int tile )
		{
			this.player.action = MahjongCore.CallState.Pass;

			MahjongCore.CallState		result;

			result = this.player.action;

			return result;
		}
		public override MahjongCore.CallState DecideRobbingKan( int tile )
		{
			this.player.action = MahjongCore.CallState.Pass;

			MahjongCore.CallState		result;

			result = this.player.action;

			return result;
		}

		/// <summary>
		/// Shows the hand with the drawn tile in slot 13, adding 3072 to entries the hand reports
		/// as blocked. It returns the clicked tile, -1 on Cancel, or 0 if the view closes. Unlike
		/// the other loops, this one checks for a click before reading a command.
		/// </summary>
		public override int WaitForInput()
		{
			int			selected = 0;

			this.hand.CopyTiles( this.handTiles );

			this.handTiles[13] = this.drawnTile;

			for( int i = 0; i < 14; i++ )
			{
				if(( this.hand.IsBlocked( this.handTiles[i] ) ))
				{
					this.handTiles[i] = this.handTiles[i] + 3072;
				}
			}

			Game.tileTable.ShowTopScores( this.handTiles, this.handTiles[13] );

			Game.actionScene.SetButtonMask( 769 );

			while(( !Game.viewController.IsClosing() ))
			{
				selected = Game.viewController.ReadSelectedTile();
				if(( selected > 0 ))
				{
					break;
				}
				GameData.OpCode			command = Game.viewController.ReadCommand();
				if(( command == GameData.OpCode.Menu ))
				{
					Game.viewController.AbortMode();
					continue;
				}
				else if(( command == GameData.OpCode.Cancel ))
				{
					return -1;
				}
				else if(( command == GameData.OpCode.Status ))
				{
					Game.abilities.ApplySimpleAbility( this.player );
				}
			}

			return selected;
		}

		/// <summary>
		/// Own-turn pick with no drawn tile: kan buttons are offered as in Decide, with tile 0
		/// passed to TryPrepareKan and SelectKan. Nonzero hand entries are shown with 2048 added
		/// and no extra tile, and the first positive clicked tile is returned.
		/// </summary>
		public override int ChooseDiscard()
		{
			int			buttons = 769;

			int			count;

			int			kanKind = 0;
			int			kanCount = 0;
			if(( ( count = this.player.GetClosedKanCount() ) != 0 ))
			{
				buttons |= 8;
				kanKind = 1;
				kanCount = count;
			}
			if(( ( count = this.player.GetAddedKanCount() ) != 0 ))
			{
				buttons |= 8;
				kanKind = 2;
				kanCount += count;


			}

			// Unlike Decide, the effect stage is reset here without checking stops or a pending
			// kan.
			this.player.SetEffectStage( CallKind.None );

			if(( kanCount == 1 ))
			{
				this.TryPrepareKan( kanKind, 0 );
			}

			int			selected = 0;
			this.hand.CopyTiles( this.handTiles );
			for( int i = 0; i < 14; i++ )
			{
				if(( this.handTiles[i] != 0 ))
				{
					selected = this.handTiles[i];
					this.handTiles[i] += 2048;
				}
			}

			Game.tileTable.ShowTopScores( this.handTiles, 0 );

			Game.actionScene.SetButtonMask( buttons );

			while(( !Game.viewController.IsClosing() ))
			{
				GameData.OpCode command = Game.viewController.ReadCommand();
				if(( command != GameData.OpCode.None ))
				{
					if(( command == GameData.OpCode.Menu ))
					{
						Game.viewController.AbortMode();
					}
					else if(( command == GameData.OpCode.Status ))
					{
						Game.abilities.ApplySimpleAbility( this.player );
					}
					else if(( command == GameData.OpCode.Kan ))
					{
						this.SelectKan( kanKind, 
							kanCount, 0 );
						if(( !this.player.KanPending ))
						{
							break;
						}
						this.player.SetEffectStage( CallKind.Flash );
						break;
					}
				}

				selected = Game.viewController.ReadSelectedTile();
				if(( selected > 0 ))
				{
					break;
				}

			}

			return selected;
		}

        private bool MarkChiTiles(int tile)
        {
            bool flag = false;
            // Uses tile % 10 as the rank. For each run the hand can form, the lower of its two
            // hand partners is marked: with 8192 when the claimed tile would start the run, with
            // 4096 otherwise. Ranks 1 and 9 allow only one run, so they mark without checking
            // counts.
            if (this.hand.CanChi(tile))
            {
                flag = true;
                this.hand.CopyTiles(this.handTiles);
                this.hand.CountTiles(this.tileCounts);
                // Example: tile 25 (rank 5) marks 23 when 23 and 24 are held, 24 when 24 and 26
                // are held, and 26 with 8192 when 26 and 27 are held.
                switch (tile % 10)
                {
                    case 1:
                        this.MarkTiles(tile + 1, 8192);
                        break;

                    case 2:
                        if ((this.tileCounts[tile - 1] != 0) && (this.tileCounts[tile + 1] != 0))
                        {
                            this.MarkTiles(tile - 1, 4096);
                        }
                        if ((this.tileCounts[tile + 1] != 0) && (this.tileCounts[tile + 2] != 0))
                        {
                            this.MarkTiles(tile + 1, 8192);
                        }
                        break;

                    case 8:
                        if ((this.tileCounts[tile - 1] != 0) && (this.tileCounts[tile + 1] != 0))
                        {
                            this.MarkTiles(tile - 1, 4096);
                        }
                        if ((this.tileCounts[tile - 1] != 0) && (this.tileCounts[tile - 2] != 0))
                        {
                            this.MarkTiles(tile - 2, 4096);
                        }
                        break;

                    case 9:
                        this.MarkTiles(tile - 2, 4096);
                        break;

                    default:
                        if ((this.tileCounts[tile - 2] != 0) && (this.tileCounts[tile - 1] != 0))
                        {
                            this.MarkTiles(tile - 2, 4096);
                        }
                        if ((this.tileCounts[tile - 1] != 0) && (this.tileCounts[tile + 1] != 0))
                        {
                            this.MarkTiles(tile - 1, 4096);
                        }
                        if ((this.tileCounts[tile + 1] != 0) && (this.tileCounts[tile + 2] != 0))
                        {
                            this.MarkTiles(tile + 1, 8192);
                        }
                        break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Every copy of the kind is marked, since the loop does not stop at the first match.
        /// </summary>
        private void MarkTiles(int tile, int flag)
        {
            for (int i = 0; i < 14; i++)
            {
                int kind = MahjongCore.Rules.Normalize(this.handTiles[i]);
                if (kind == tile)
                {
                    // Adds rather than ORs, so it relies on a fresh copy; an entry of 23 with flag
                    // 4096 becomes 23 + 3072 + 4096 = 7191.
                    this.handTiles[i] = (this.handTiles[i] + 3072) + flag;
                }
            }
        }
	}
}
