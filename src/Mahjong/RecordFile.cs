/*
 * Keeps one record as 117 four-byte fields in memory and copies it to or from numbered files under
 * data. Getters and setters work on data directly. SaveSlot stamps the current time into the name
 * area and writes the whole buffer. ReadFile fills a separate fileData buffer and checks its size
 * and markers before LoadSlot or ReadName use it. A file that fails the checks is deleted, with a
 * warning sent through Game.choiceDialog.
 */
namespace Mahjong {
	using System.Runtime.InteropServices;
	
	public class RecordFile {

		private const uint HeaderMagic = 2146369518U;

		private const uint FooterMagic = 2130702079U;

		private const uint TypeMagic = 1960483902U;

		private const string FileName = "data\\kdata";

		private const int FieldCount = 117;

		/// <summary>
		/// All four array fields share offset 0, so each is the same array object seen as int,
		/// uint, ushort or byte. Indexes must be converted between 4-, 2- and 1-byte positions.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct RecordBuffer {
			[FieldOffset(0)]
			public int[] IntView;

			[FieldOffset(0)]
			public uint[] UIntView;

			[FieldOffset(0)]
			public ushort[] UShortView;

			[FieldOffset(0)]
			public byte[] ByteView;
		}

		private RecordBuffer data;

		private RecordBuffer fileData;
		public GameData.SlotKind Difficulty {
			get {
				return (GameData.SlotKind)data.IntView[RecordFieldIndex.FieldDifficulty26];
			}
			set {
				data.IntView[RecordFieldIndex.FieldDifficulty26] = (int)value;
			}
		}

		public int Round {
			get {
				return data.IntView[RecordFieldIndex.FieldRound27];
			}
			set {
				data.IntView[RecordFieldIndex.FieldRound27] = value;
			}
		}

		public RecordFile() {
			data.UIntView = new uint[RecordFieldIndex.FieldLast117];
			// Fields 0, 114 and 115 hold the markers that ReadFile later compares against the same
			// constants.
			data.UIntView[RecordFieldIndex.FieldStart0] = HeaderMagic;
			data.UIntView[RecordFieldIndex.FieldEnd114] = TypeMagic;
			data.UIntView[RecordFieldIndex.Field115] = FooterMagic;
			data.UIntView[RecordFieldIndex.Field116] = 0;
			// fileData is allocated as 117 * 4 = 468 bytes, the exact length ReadFile accepts.
			fileData.ByteView = new byte[RecordFieldIndex.FieldLast117 * 4];
		}

		public void SetCharacterKind(int index, TileCodes.CardData kind) {
			data.IntView[RecordFieldIndex.FieldCharacter28 + index] = (int)kind;
		}

		public TileCodes.CardData GetCharacterKind(int index) {
			return (TileCodes.CardData)data.IntView[RecordFieldIndex.FieldCharacter28 + index];
		}

		public Character GetCharacter(int index) {
			TileCodes.CardData kind = (TileCodes.CardData)data.IntView[RecordFieldIndex.FieldCharacter28 + index];
			return Game.config.GetById(kind);
		}

		public void SetScore(int index, int score) {
			data.IntView[RecordFieldIndex.FieldScore32 + index] = score;
		}

		public int GetScore(int index) {
			return data.IntView[RecordFieldIndex.FieldScore32 + index];
		}

		// ====ファイルで使用=======
		public GameData.SlotKind GetDifficulty(int fileIndex) {
			this.ReadFile(fileIndex);
			return (GameData.SlotKind)((int)fileData.UIntView[RecordFieldIndex.FieldDifficulty26]);
		}

		public void ResetSlot(int fileIndex) {

		}

		public string ReadName(int fileIndex) {
			if (this.ReadFile(fileIndex) < 0) {
				return null;
			}
			string name = "";
			// The name occupies ushort slots 2 to 50 (bytes 4 to 101, inside fields 1 to 25), so
			// it ends before the difficulty at field 26. The first zero ends it early.
			for (int i = 2; i < 49 + 2; ++i) {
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
			// Only a file of exactly 468 bytes with all three markers matching counts as valid; a
			// short, long or mismatched file falls through to deletion.
			if (bytes.Length == FieldCount * 4) {
				System.Buffer.BlockCopy(bytes, 0, fileData.ByteView, 0, bytes.Length);
				if (fileData.UIntView[RecordFieldIndex.FieldStart0] == HeaderMagic && fileData.UIntView[RecordFieldIndex.FieldEnd114] == TypeMagic && fileData.UIntView[RecordFieldIndex.Field115] == FooterMagic) {
					return 0;
				}
			}
			this.DeleteFile(fileIndex);
			return -1;
		}

		// 保存（名前は日付）
		public void SaveSlot(int fileIndex) {
			string name = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");
			for (int i = 2; i < 49 + 2; ++i) {
				// Slots past the end of the time string are zeroed so ReadName stops there. The
				// 16-character yyyy/MM/dd HH:mm form fits in the 49 slots.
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
			// Copies from fileData, so this relies on the ReadFile call just above having filled
			// it.
			System.Buffer.BlockCopy(fileData.ByteView, 0, data.UIntView, 0, FieldCount * 4);
			return 0;
		}

		// ファイル名（例 data\kdata01.svd）
		private string GetPath(int fileIndex) {
			// The "00" format pads to at least two digits: index 7 gives kdata07.svd and 123 gives
			// kdata123.svd, both resolved through DebugLog.LocalPath.
			return DebugLog.LocalPath(FileName + fileIndex.ToString("00") + ".svd");
		}

		// 削除
		private void DeleteFile(int fileIndex) {
			string path = this.GetPath(fileIndex);
			System.IO.File.Delete(path);
			Game.choiceDialog.WaitForChoice(MessageLevel.Warning, path + "が異常のため削除");
		}

		public class RecordFieldIndex {
			public const int FieldStart0 = 0;

			public const int FieldStart2 = 2;

			public const int FieldDifficulty26 = 26;

			public const int FieldRound27 = 27;

			public const int FieldCharacter28 = 28;

			public const int FieldScore32 = 32;

			public const int FieldEnd114 = 114;

			public const int Field114 = 114;

			public const int Field115 = 115;

			public const int Field116 = 116;

			public const int FieldLast117 = 117;
		}
	}
}
