/*
 * Builds one-line text dumps of a hand and sends them to Game.logger.LogStatus. Each public method
 * joins a prefix, a name per tile from TileName, then the drawn tile and bracketed extra tiles.
 * The FogSource versions also put the round wind, seat wind and first score in front through
 * WindPrefix.
 */
namespace Mahjong {
	using MahjongCore;
	
	// status デバッグ
	class TileFormatter {

		public static void LogHand(Wind2 roundWind, FogSource player) {
			string text = "手:" + WindPrefix(roundWind, player);
			for (int i = 0; i < 14; ++i) {
				text += TileName(player.Tiles[i]);
			}
			text += " " + TileName(player.DrawnTile);
			text += " [" + TileName(player.TakenTile) + "]";
			Game.logger.LogStatus(text);
		}

		// 牌表示
		public static void LogDiscard(Wind2 roundWind, FogSource player, int tile, int value1, int value2) {
			string text;
			text = BuildHandText(roundWind, player, tile) + " " + value1 + " " + value2;
			Game.logger.LogStatus(text);
		}
		public static void LogDiscard(Wind2 roundWind, FogSource player, int tile) {
			string text = BuildHandText(roundWind, player, tile);
			Game.logger.LogStatus(text);
		}
		public static string BuildHandText(Wind2 roundWind, FogSource player, int tile) {
			string text = "HS:" + WindPrefix(roundWind, player);
			// Walks 47 tile kinds and repeats each name by its count, so the text lists tiles in
			// kind order rather than hand order.
			for (int kind = 0; kind < 47; ++kind) {
				if (player.TileKinds[kind] != 0) {
					for (int n = 0; n < player.TileKinds[kind]; ++n) {
						text += TileName(kind);
					}
				}
			}
			text += " " + TileName(player.DrawnTile);
			text += " [" + TileName(player.TakenTile) + "]";
			text += " [" + TileName(tile) + "]";
			return text;
		}

		// 手表示用
		public static void LogHand(int[] hand, int drawnTile, int tile) {
			string text = "手:";
			for (int i = 0; i < 14; ++i) {
				text += TileName(hand[i]);
			}
			text += " " + TileName(drawnTile);
			text += " [" + TileName(tile) + "]";
			Game.logger.LogStatus(text);
		}

		// 牌表示用
		public static void LogDiscard(int[] counts, int drawnTile, int tile) {
			string text = "HS:";
			// This overload walks 50 kinds, so counts needs at least 50 entries.
			for (int kind = 0; kind < 50; ++kind) {
				if (counts[kind] != 0) {
					for (int n = 0; n < counts[kind]; ++n) {
						text += TileName(kind);
					}
				}
			}
			text += " " + TileName(drawnTile);
			text += " [" + TileName(tile) + "]";
			Game.logger.LogStatus(text);
		}

		private static string TileName(int tile) {
			// A negative code is named by its absolute value, and % 50 folds higher codes down: 53
			// prints as 3m and -12 as 2p. Zero prints nothing, and unnamed values such as 10 print
			// ER.
			if (tile < 0) {
				tile = -tile;
			}
			tile %= 50;
			string name;
			if (tile >= 1 && tile <= 9) {
				name = tile + "m";
			} else if (tile >= 11 && tile <= 19) {
				int number = tile - 10;
				name = number + "p";
			} else if (tile >= 21 && tile <= 29) {
				name = (tile - 20) + "s";
			} else if (tile == 31) {
				name = "東";
			} else if (tile == 33) {
				name = "南";
			} else if (tile == 35) {
				name = "西";
			} else if (tile == 37) {
				name = "北";
			} else if (tile == 41) {
				name = "白";
			} else if (tile == 43) {
				name = "発";
			} else if (tile == 45) {
				name = "中";
			} else if (tile == 0) {
				name = "";
			} else {
				name = "ER";
			}
			return name;
		}

		private static string WindPrefix(Wind2 roundWind, FogSource player) {
			string text = "";
			// An unknown wind adds 風不明 with no dash. An East round, a South seat and a first score
			// of 25000 give 東-南25000 followed by a space.
			if (roundWind == Wind2.East) {
				text += "東-";
			} else if (roundWind == Wind2.South) {
				text += "南-";
			} else if (roundWind == Wind2.West) {
				text += "西-";
			} else if (roundWind == Wind2.North) {
				text += "北-";
			} else {
				text += "風不明";
			}
			if (player.SeatWind == Wind2.East) {
				text += "東";
			} else if (player.SeatWind == Wind2.South) {
				text += "南";
			} else if (player.SeatWind == Wind2.West) {
				text += "西";
			} else if (player.SeatWind == Wind2.North) {
				text += "北";
			} else {
				text += "風不明";
			}
			text += player.Scores[0] + " ";
			return text;
		}
	}
}
