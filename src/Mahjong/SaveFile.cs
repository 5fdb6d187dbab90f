/*
 * Keeps one save as 57 four-byte fields and copies it to or from numbered files under data, in the
 * same pattern as RecordFile but with its own type marker, size and field layout. Stage,
 * difficulty, character kinds, scores and per-stage team slots are read and written in data. File
 * operations go through the separate fileData buffer, which ReadFile checks before LoadSlot or
 * ReadName use it.
 */
namespace Mahjong {
	using System.Runtime.InteropServices;

	public class SaveFile
	{
		private const uint HeaderMagic = 2146369518u;

		private const uint FooterMagic = 2130702079u;

		private const uint TypeMagic = 1996376781u;

		private const int SlotCount = 15;

		private const string FileName = "data\\ddata";

		private const int FieldCount = 57;

		/// <summary>
		/// The four arrays overlap at offset 0, so they are one array object read with different
		/// element sizes.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct SaveBuffer
		{

			[FieldOffset(0)] public int[] IntView;

			[FieldOffset(0)] public uint[] UIntView;

			[FieldOffset(0)] public ushort[] UShortView;

			[FieldOffset(0)] public byte[] ByteView;
		}

		private SaveBuffer data;

		private SaveBuffer fileData;

		public GameData.SlotKind Difficulty
		{
			get
			{
				return (GameData.SlotKind)data.IntView[SaveFieldIndex.FieldDifficulty];
			}
			set
			{
				data.IntView[SaveFieldIndex.FieldDifficulty] = (int)value;
			}
		}

		public int Stage
		{
			get
			{
				return data.IntView[SaveFieldIndex.Field31];
			}
			set
			{
				data.IntView[SaveFieldIndex.Field31] = value;
			}
		}

		public SaveFile() {
			// The markers go in fields 0, 54 and 55, and field 56 starts at zero; ReadFile checks
			// the first three.
			data.UIntView = new uint[SaveFieldIndex.FieldLast57];
			data.UIntView[SaveFieldIndex.FieldStart0] = HeaderMagic;
			data.UIntView[SaveFieldIndex.FieldEnd54] = TypeMagic;
			data.UIntView[SaveFieldIndex.Field55] = FooterMagic;
			data.UIntView[SaveFieldIndex.Field56] = 0;
			fileData.ByteView = new byte[SaveFieldIndex.FieldLast57 * 4];
		}

		public void SetSlot(int stage, int slot, TileCodes.TeamId team) {
			// Stages 1 to 5, 6 to 10 and 11 to 15 map to blocks starting at fields 38, 42 and 46,
			// four fields apart, so stage 7 with slot 2 writes field 44. Any other stage is
			// ignored.
			if (stage >= 1 && stage <= 5) {
				data.IntView[SaveFieldIndex.Field38 + slot] = (int)team;
			} else if (stage >= 6 && stage <= 10) {
				data.IntView[SaveFieldIndex.Field42 + slot] = (int)team;
			} else if (stage >= 11 && stage <= 15) {
				data.IntView[SaveFieldIndex.Field46 + slot] = (int)team;
			}
		}
		
		public TileCodes.TeamId GetSlot(int stage, int slot) {
			// A stage outside 1 to 15 reads nothing and returns Team1.
			TileCodes.TeamId team = TileCodes.TeamId.Team1;
			if (stage >= 1 && stage <= 5) {
				team = (TileCodes.TeamId)data.IntView[SaveFieldIndex.Field38 + slot];
			} else if (stage >= 6 && stage <= 10) {
				team = (TileCodes.TeamId)data.IntView[SaveFieldIndex.Field42 + slot];
			} else if (stage >= 11 && stage <= 15) {
				team = (TileCodes.TeamId)data.IntView[SaveFieldIndex.Field46 + slot];
			}
			return team;
		}

		public HighSchool GetSlotInfo(int stage, int slot) {
			TileCodes.TeamId team = this.GetSlot(stage, slot);
			return Game.schools.GetSchool(team);
		}

		public void SetCharacterKind(int index, TileCodes.CardData kind) {
			// Character kinds start at field 33 and scores at field 50. The index is not
			// range-checked, so a large index reaches later fields, and one past field 56 throws.
			data.IntView[SaveFieldIndex.Field33 + index] = (int)kind;
		}

		public TileCodes.CardData GetCharacterKind(int index) {
			return (TileCodes.CardData)data.IntView[SaveFieldIndex.Field33 + index];
		}

		public Character GetCharacter(int index) {
			TileCodes.CardData kind = (TileCodes.CardData)data.IntView[SaveFieldIndex.Field33 + index];
			return Game.config.GetById(kind);
		}

		public void SetScore(int index, int score) {
			data.IntView[SaveFieldIndex.Field50 + index] = score;
		}

		public int GetScore(int index) {
			return data.IntView[SaveFieldIndex.Field50 + index];
		}

		// ====ファイルで使用=======
		public GameData.SlotKind GetDifficulty(int fileIndex) {
			this.ReadFile(fileIndex);
			return (GameData.SlotKind)((int)fileData.UIntView[SaveFieldIndex.FieldDifficulty]);
		}

		public string ReadName(int fileIndex) {
			if (this.ReadFile(fileIndex) < 0) {
				return null;
			}
			string name = "";
			// The name fills ushort slots 2 to 49 (bytes 4 to 99, within fields 1 to 24), ahead of
			// the stage at field 31.
			for (int i = 2; i < 50; ++i) {
				if (fileData.UShortView[i] == 0) {
					break;
				}
				name += (char)fileData.UShortView[i];
			}
			return name;
		}

		public int ReadAmount(int fileIndex) {
			return 0;
		}

		private int ReadFile(int fileIndex) {
			string path = this.GetPath(fileIndex);
			if (!System.IO.File.Exists(path)) {
				return -1;
			}
			byte[] bytes = System.IO.File.ReadAllBytes(path);
			// The file must be exactly 57 * 4 = 228 bytes with all three markers matching.
			// Anything else is deleted with a warning and reported as -1.
			if (bytes.Length == FieldCount * 4) {
				System.Buffer.BlockCopy(bytes, 0, fileData.ByteView, 0, bytes.Length);
				if (fileData.UIntView[SaveFieldIndex.FieldStart0] == HeaderMagic && fileData.UIntView[SaveFieldIndex.FieldEnd54] == TypeMagic && fileData.UIntView[SaveFieldIndex.Field55] == FooterMagic) {
					return 0;
				}
			}
			this.DeleteFile(fileIndex);
			return -1;
		}

		// 保存（名前は日付）
		public void SaveSlot(int fileIndex) {
			string name = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");
			// Unused name slots are zeroed so ReadName stops at the end of the time string.
			for (int i = 2; i < 50; ++i) {
				data.UShortView[i] = (i - 2 < name.Length) ? name[i - 2] : (ushort)0;
			}
			byte[] bytes = new byte[FieldCount * 4];
			System.Buffer.BlockCopy(data.UIntView, 0, bytes, 0, bytes.Length);
			System.IO.File.WriteAllBytes(this.GetPath(fileIndex), bytes);
		}

		// 読込（0:成功）
		public int LoadSlot(int fileIndex) {
			if (this.ReadFile(fileIndex) < 0) {
				return -1;
			}
			// Copies the whole 228-byte checked buffer over data, replacing every field, including
			// the markers.
			System.Buffer.BlockCopy(fileData.ByteView, 0, data.UIntView, 0, FieldCount * 4);
			return 0;
		}

		// ファイル名（例 data\ddata01.svd）
		private string GetPath(int fileIndex) {
			// Index 3 yields ddata03.svd, and indexes of 100 and up keep all their digits.
			return DebugLog.LocalPath(FileName + fileIndex.ToString("00") + ".svd");
		}

		// 削除
		private void DeleteFile(int fileIndex) {
			string path = this.GetPath(fileIndex);
			System.IO.File.Delete(path);
			Game.choiceDialog.WaitForChoice(MessageLevel.Warning, path + "が異常のため削除");
		}

		public class SaveFieldIndex
		{
			public const int FieldStart0 = 0;

			public const int FieldStart2 = 2;

			public const int Field31 = 31;

			public const int FieldDifficulty = 32;

			public const int Field33 = 33;

			public const int Field38 = 38;

			public const int Field42 = 42;

			public const int Field46 = 46;

			public const int Field50 = 50;

			public const int Field54 = 54;

			public const int FieldEnd54 = 54;

			public const int Field55 = 55;

			public const int Field56 = 56;

			public const int FieldLast57 = 57;
		}
	}
}
