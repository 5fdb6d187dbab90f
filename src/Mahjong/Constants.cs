/*
 * Groups fixed integer values into nested classes of const fields with no behavior. C# copies
 * const values into the code that reads them at compile time, so a changed value here only takes
 * effect in callers that are rebuilt.
 */
namespace Mahjong
{

	public class Constants
	{

		public Constants()
		{
		}

		/// <summary>
		/// Several of these values are negative and many repeat. Entries that share a number are
		/// still separate names, so editing one leaves the others unchanged.
		/// </summary>
		public class LayoutConstants
		{
			public const int LayoutMetric01 = 1;
			public const int LayoutMetric02 = 6;
			public const int LayoutMetric03 = 400;
			public const int LayoutMetric04 = -400;
			public const int LayoutMetric05 = 100;
			public const int LayoutMetric06 = 200;
			public const int LayoutMetric07 = 33;
			public const int LayoutMetric08 = 10;
			public const int LayoutMetric09 = 40;
			public const int LayoutMetric10 = 20;
			public const int LayoutMetric11 = 10;
			public const int LayoutMetric12 = 10;
			public const int LayoutMetric13 = 10;
			public const int LayoutMetric14 = 60;
			public const int LayoutMetric15 = 20;
			public const int LayoutMetric16 = 20;
			public const int LayoutMetric17 = 10;
			public const int LayoutMetric18 = 10;
			public const int LayoutMetric19 = 20;
			public const int LayoutMetric20 = 10;

			public const int LayoutMetric21 = 0;
			public const int LayoutMetric22 = 0;
			public const int LayoutMetric23 = 0;
			public const int LayoutMetric24 = 0;
			public const int LayoutMetric25 = -10;

			public const int LayoutMetric26 = 0;
			public const int LayoutMetric27 = 0;
			public const int LayoutMetric28 = 0;
			public const int LayoutMetric29 = -100;

			public const int LayoutMetric30 = -20;
			public const int LayoutMetric31 = -20;
			public const int LayoutMetric32 = -10;
			public const int LayoutMetric33 = -10;
			public const int LayoutMetric34 = -3;
			public const int LayoutMetric35 = -3;
			public const int LayoutMetric36 = 0;
			public const int LayoutMetric37 = 0;
			public const int LayoutMetric38 = 0;
			public const int LayoutMetric39 = 0;
			public const int LayoutMetric40 = 0;

			public const int LayoutMetric41 = 1;
			public const int LayoutMetric42 = 1;

			public const int LayoutMetric43 = 10;
			public const int LayoutMetric44 = 20;
			public const int LayoutMetric45 = 20;
			public const int LayoutMetric46 = 10;
			public const int LayoutMetric47 = 10;
			public const int LayoutMetric48 = 3;
			public const int LayoutMetric49 = 3;
		}

		public class FlagConstants
		{

			/// <summary>
			/// Each FlagBit value is a single power of two, so they combine with | and test with
			/// &amp;. The values 2 and 2048 through 32768 have no entry.
			/// </summary>
			public const int FlagBit1 = 1;
			public const int FlagBit4 = 4;
			public const int FlagBit8 = 8;
			public const int FlagBit16 = 16;
			public const int FlagBit32 = 32;
			public const int FlagBit64 = 64;
			public const int FlagBit128 = 128;
			public const int FlagBit256 = 256;
			public const int FlagBit512 = 512;
			public const int FlagBit1024 = 1024;

			public const int FlagBit65536 = 65536;
			public const int FlagBit131072 = 131072;
			public const int FlagBit262144 = 262144;
			public const int FlagBit524288 = 524288;
			public const int FlagBit1048576 = 1048576;
			public const int FlagBit2097152 = 2097152;
			public const int FlagBit4194304 = 4194304;
			/// <summary>
			/// Equals FlagBit262144 | FlagBit524288 | FlagBit1048576 | FlagBit2097152 |
			/// FlagBit4194304 (262144 + 524288 + 1048576 + 2097152 + 4194304 = 8126464). It leaves
			/// out FlagBit65536 and FlagBit131072.
			/// </summary>
			public const int FlagMask8126464 = 8126464;
		}

		public class StateConstants
		{
			/// <summary>
			/// The values skip 7 and 10, so they cannot be treated as a dense 0 to 14 range when
			/// used as indexes or loop bounds.
			/// </summary>
			public const int StateIdle = 0;
			public const int StateDeal = 1;
			public const int StateDraw = 2;
			public const int StateDiscard = 3;
			public const int StateCall = 4;
			public const int StateRon = 5;
			public const int StateTsumo = 6;
			public const int StateAfterKan = 8;
			public const int StateRiichi = 9;
			public const int StateDraw2 = 11;
			public const int StateScore = 12;
			public const int StateRoundEnd = 13;
			public const int StateEnd = 14;
		}

		public class EffectCues
		{
			/// <summary>
			/// The values are grouped by thousands digit from 1 to 8, with steps of 100 to 300
			/// inside each group; Cue100 stands alone below them.
			/// </summary>
			public const int Cue100 = 100;
			public const int Cue1100 = 1100;
			public const int Cue1200 = 1200;
			public const int Cue2100 = 2100;
			public const int Cue2200 = 2200;
			public const int Cue3100 = 3100;
			public const int Cue3200 = 3200;
			public const int Cue3300 = 3300;
			public const int Cue4100 = 4100;
			public const int Cue4200 = 4200;
			public const int Cue5100 = 5100;
			public const int Cue5200 = 5200;
			public const int Cue5300 = 5300;
			public const int Cue6100 = 6100;
			public const int Cue6200 = 6200;
			public const int Cue7100 = 7100;
			public const int Cue7200 = 7200;
			public const int Cue7300 = 7300;
			public const int Cue8100 = 8100;
		}

		public class PanelSizes
		{
			public const int RowCount5 = 5;
			public const int Width136 = 136;
			public const int Width140 = 140;
			public const int Height140 = 140;
			public const int Width121 = 121;
			public const int Height135 = 135;
		}

		public class SeatConstants
		{
			public const int SeatCountTwo = 2;
			public const int SeatOne = 1;
			public const int CountThirteen = 13;
			public const int DealerTwo = 2;
			public const int LimitThirteen = 13;
		}

		public class LimitConstants
		{
			/// <summary>
			/// TileTypeCount, HandSize, Span28 and Slots4 equal the 47-kind loops, the 14-tile
			/// loops, the RoundState.Discards length and the four meld slots used elsewhere. That
			/// code writes the literals instead of these names, so changing a value here does not
			/// resize those loops or arrays.
			/// </summary>
			public const int Slots4 = 4;
			public const int TileTypeCount = 47;
			public const int Span53 = 53;
			public const int Span34 = 34;
			public const int HandSize = 14;
			public const int GapA4 = 4;
			public const int Span142 = 142;
			public const int Span28 = 28;
			public const int GapB4 = 4;
			public const int MaxThirteen = 13;
		}

		public class TileCodes
		{
			/// <summary>
			/// Code1 to Code45 sit on numbers that TileFormatter.TileName names (1 to 9, 11 to 19,
			/// 21 to 29 and odd 31 to 45). Code50 and up lie in the tile % 64 &gt;= 50 range that
			/// HandEvaluator2 adds to RedCount, and Code64 equals that modulus.
			/// </summary>
			public const int Code1 = 1;
			public const int Code5 = 5;
			public const int Code11 = 11;
			public const int Code15 = 15;
			public const int Code21 = 21;
			public const int Code25 = 25;
			public const int Code31 = 31;
			public const int Code33 = 33;
			public const int Code35 = 35;
			public const int Code37 = 37;
			public const int Code41 = 41;
			public const int Code43 = 43;
			public const int Code45 = 45;
			public const int Code50 = 50;
			public const int Code51 = 51;
			public const int Code52 = 52;
			public const int Code53 = 53;
			public const int Code54 = 54;
			public const int Code55 = 55;
			public const int Code56 = 56;
			public const int Code57 = 57;
			public const int Code58 = 58;
			public const int Code59 = 59;
			public const int Code64 = 64;
			public const int Code128 = 128;
			public const int Code256 = 256;
			public const int Code512 = 512;
			public const int Code1024 = 1024;
			public const int Code2048 = 2048;
			public const int Code4096 = 4096;
			public const int Code8192 = 8192;

			/// <summary>
			/// Code49152 equals Code16384 + Code32768. Code7340032 equals 1048576 + 2097152 +
			/// 4194304, three adjacent bits above the single-bit codes listed here.
			/// </summary>
			public const int Code16384 = 16384;

			public const int Code32768 = 32768;

			public const int Code49152 = 49152;
			public const int Code65536 = 65536;
			public const int Code131072 = 131072;
			public const int Code262144 = 262144;
			public const int Code524288 = 524288;
			public const int Code7340032 = 7340032;
		}

		public class ButtonSizes
		{
			/// <summary>
			/// Each A and B pair has equal values but separate names, so either can change on its
			/// own.
			/// </summary>
			public const int WidthA70 = 70;
			public const int WidthB70 = 70;
			public const int HeightA48 = 48;
			public const int HeightB48 = 48;
		}

		public class OffsetConstants
		{
			public const int ZeroOffset = 0;
			public const int NegativeTenOffset = -10;
		}

	}

}
