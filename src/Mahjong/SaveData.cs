/*
 * Holds settings and records and stores them as a flat sequence of 32-bit integers: speed mode,
 * five team win counts, then a star and score pair for each character slot. Load and Save must
 * keep exactly this order. Stars feed UpdateProgress, which recomputes the three unlock flags; the
 * flags themselves are never written to the file.
 */
using System;
using System.IO;
using System.Reflection;

namespace Mahjong
{
	/// <summary>設定と戦績（優勝回数・個人戦の★・自由対戦の点数）、ファイルに保存する</summary>
	public class SaveData
	{
		private const string FileName = "data\\gdata";
		private const int SchoolCount = 5;		// 高校の数（ボタンの並び：Team1～Team4、Team0）
		private const int CharacterCount = 31;	// キャラ選択番号 0～30（GameData.CharacterButtons）
		/// <summary>
		/// Thresholds for the number of characters with at least one star. For example, 12 cleared
		/// sets the first two flags and clears the third.
		/// </summary>
		private static int[] unlockCounts = { 5, 10, 15 };	// ボーナスキャラが現れる個人戦攻略人数

		/// <summary>速度（0:普通 1:速い 2:最速）</summary>
		public int speedMode;
		/// <summary>ボーナスキャラ78の解放</summary>
		public int extraUnlocked1;
		/// <summary>ボーナスキャラ79の解放</summary>
		public int extraUnlocked2;
		/// <summary>ボーナスキャラ80の解放</summary>
		public int extraUnlocked3;
		private int[] winCounts = new int[SchoolCount];
		private int[] stars = new int[CharacterCount];
		private int[] scores = new int[CharacterCount];

		/// <summary>団体戦の優勝回数</summary>
		/// <param name="index">高校ボタンの順番</param>
		public int GetWinCount(int index)
		{
			return this.winCounts[index];
		}

		/// <summary>個人戦の優勝（★）の数</summary>
		/// <param name="index">キャラ選択番号</param>
		public int GetStars(int index)
		{
			return this.stars[index];
		}

		/// <summary>自由対戦の点数の合計</summary>
		/// <param name="index">キャラ選択番号</param>
		public int GetScore(int index)
		{
			return this.scores[index];
		}

		/// <summary>団体戦の優勝を記録する</summary>
		public void AddWin(TileCodes.TeamId team)
		{
			if (team == TileCodes.TeamId.Team0)
			{
				// Team0 is stored last, at index 4. Other teams are shifted down by Team1, so
				// Team1 goes to index 0.
				this.winCounts[4]++;
			}
			else
			{
				this.winCounts[(int)team - (int)TileCodes.TeamId.Team1]++;
			}
		}

		/// <summary>個人戦の優勝（★）を記録する</summary>
		public void AddStar(TileCodes.CardData card)
		{
			// A card missing from the character button table gives -1 and records nothing, but the
			// unlock flags are still recomputed.
			int index = this.FindIndex(card);
			if (index >= 0)
			{
				this.stars[index]++;
			}
			this.UpdateProgress();
		}

		/// <summary>自由対戦の点数を加える</summary>
		public void AddScore(TileCodes.CardData card, int points)
		{
			int index = this.FindIndex(card);
			if (index >= 0)
			{
				this.scores[index] += points;
			}
		}

		/// <summary>個人戦攻略人数からボーナスキャラの解放を決める</summary>
		public void UpdateProgress()
		{
			// Counts characters with any star, not total stars, so repeat wins by one character do
			// not raise the count.
			int cleared = 0;
			for (int i = 0; i < CharacterCount; i++)
			{
				if (this.stars[i] > 0)
				{
					cleared++;
				}
			}
			this.extraUnlocked1 = (cleared >= unlockCounts[0]) ? 1 : 0;
			this.extraUnlocked2 = (cleared >= unlockCounts[1]) ? 1 : 0;
			this.extraUnlocked3 = (cleared >= unlockCounts[2]) ? 1 : 0;
		}

		/// <summary>ファイルから読む（無ければそのまま）</summary>
		public void Load()
		{
			try
			{
				string path = DebugLog.LocalPath(FileName);
				// With no file, the in-memory values stay as they are and the unlock flags are
				// still derived from them.
				if (File.Exists(path))
				{
					using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
					{
						this.speedMode = reader.ReadInt32();
						for (int i = 0; i < SchoolCount; i++)
						{
							this.winCounts[i] = reader.ReadInt32();
						}
						for (int i = 0; i < CharacterCount; i++)
						{
							this.stars[i] = reader.ReadInt32();
							this.scores[i] = reader.ReadInt32();
						}
					}
				}
				this.UpdateProgress();
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>ファイルに書く</summary>
		public void Save()
		{
			try
			{
				// File.Create overwrites any earlier file, and the write order here must match
				// Load.
				using (BinaryWriter writer = new BinaryWriter(File.Create(DebugLog.LocalPath(FileName))))
				{
					writer.Write(this.speedMode);
					for (int i = 0; i < SchoolCount; i++)
					{
						writer.Write(this.winCounts[i]);
					}
					for (int i = 0; i < CharacterCount; i++)
					{
						writer.Write(this.stars[i]);
						writer.Write(this.scores[i]);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.Write(this.ToString(), MethodBase.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>キャラからキャラ選択番号を得る</summary>
		private int FindIndex(TileCodes.CardData card)
		{
			for (int i = 0; i < CharacterCount; i++)
			{
				// Column 1 of each button row holds the card value; the first matching row wins.
				if (GameData.CharacterButtons[i, 1] == (int)card)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
