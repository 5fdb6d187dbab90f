/*
 * Draws a round-end panel: a translucent background with a reason line, up to ten yaku lines and a
 * footer, plus four score boxes. The constructor builds the background and the four box sprites
 * and places them through the layout. ShowRoundResult fills the strings, and DrawSprite and
 * DrawText paint the backgrounds first and the text over them.
 */
using Microsoft.DirectX.Direct3D;
using System.Drawing;

namespace Mahjong
{
	// 半荘ごとの最終結果画面
	public class RoundResultPanel : DisplayBase
	{
		//////////////////////////////////////////////
		private CharacterSprite background;
		//////////////////////////////////////////////
		private Microsoft.DirectX.Direct3D.Font titleFont;
		//////////////////////////////////////////////
		private Microsoft.DirectX.Direct3D.Font bodyFont;
		private Color textColor;
		private string reasonText;
		private string footerText;
		private string[] yakuLines;
		//////////////////////////////////////////////
		// 得点欄
		private Microsoft.DirectX.Direct3D.Font scoreFont;
		private CharacterSprite[] scorePanels;
		private string[] scoreTexts;
		///////////////////////////////////////////////////////////////////////////////
		public RoundResultPanel(int id)
		{
			displayId = id;
			ParameterSet parameters = new ParameterSet("#BG,0x0000FFFF,Image\\文字表示BG.png,幅=400,縦=450,横=400,縦=450,X=0,Y=0,文字表示BG");
			// The background uses depth 24 and the score boxes use 25 to 28, all built from the
			// same image parameters.
			background = new CharacterSprite(24, parameters);
			yakuLines = new string[20];
			Game.layout.ArrangeHeader(this);
			Game.layout.ArrangeHeader(background);
			background.SetTint(0xCFFFFFFF);
			textColor = Color.White;
			titleFont = Game.fontTable.GetFont(TextStyle.Large);
			bodyFont = Game.fontTable.GetFont(TextStyle.Normal);
			yakuLines = new string[20];
			for(int i = 0; i < 20; i++)
			{
				yakuLines[i] = "";
			}
			scorePanels = new CharacterSprite[4];
			scoreTexts = new string[4];
			scoreFont = Game.fontTable.GetFont(TextStyle.Normal);
			ParameterSet scoreParameters = new ParameterSet("#BG,0x0000FFFF,Image\\文字表示BG.png,幅=400,縦=450,横=400,縦=450,X=0,Y=0,文字表示BG");
			for(int seat = 0; seat < 4; seat++)
			{
				scorePanels[seat] = new CharacterSprite(25 + seat, scoreParameters);
				scorePanels[seat].SetTint(0x9FFFFFFF);
				Game.layout.ArrangeHeader(scorePanels[seat]);
				// Placeholder text until ShowRoundResult supplies the real points.
				scoreTexts[seat] = "32000点";
			}
		}
		public void Reset2()
		{
		}
		// 半荘終了と流局理由と役成立
		public void ShowRoundResult(RoundPhase phase, string[] lines, int[] points)
		{
			// 役文字
			int i;
			// lines needs at least 12 entries: 0 is the reason, 1 the footer and 2 to 11 the yaku,
			// with null yaku entries stored as empty strings; points needs four.
			for (i = 0; i < 10; i++)
			{
				if(lines[i + 2] != null)
				{
					yakuLines[i] = lines[i + 2];
				}
				else
				{
					yakuLines[i] = "";
				}
			}
			footerText = lines[1];
			int seat;
			switch (phase)
			{
				// 本場終
				case RoundPhase.kyoku:
					reasonText = lines[0];
					break;
				case RoundPhase.end:
					// 半荘終
					reasonText = lines[0];
					break;
				// 山終流局
				case RoundPhase.ryukyokuYama:
					reasonText = "山終了で流局";
					break;
				// 打切流局
				case RoundPhase.ryukyokuUchikiri:
					reasonText = "途中終了で流局";
					break;
				// ちょんぼ
				case RoundPhase.ryukyokuChombo:
					reasonText = "ちょんぼで流局";
					break;
				// Any other phase keeps the previous reasonText.
				default:
					break;
			}
			for(seat = 0; seat < 4; seat++)
			{
				scoreTexts[seat] = points[seat] + "点";
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		//////////////////////////////////////////////////////////
		public override void DrawSprite()
		{
			// 背景
			background.DrawSprite();
			// 得点欄
			for(int seat = 0; seat < 4; seat++)
			{
				// 得点
				scorePanels[seat].DrawSprite();
			}
		}
		public override void DrawText()
		{
			// 流局理由
			Rectangle rect = displayArea;
			// The reason sits 20 right and 5 down inside the panel. The yaku rows start 20 further
			// right and 35 lower, then step 26 pixels each, so the rows fall 40, 66 and so on up
			// to 274 below the panel top.
			rect.X += 20;
			rect.Y += 5;
			titleFont.DrawText(null, reasonText, rect, DrawTextFormat.Left, textColor);
			// 役
			rect.X += 20;
			rect.Y += (5 * 7);
			for(int i = 0; i < 10; i++)
			{
				if(null != yakuLines[i])
				{
					bodyFont.DrawText(null, yakuLines[i], rect, DrawTextFormat.Left, textColor);
				}
				rect.Y += 26;
			}
			rect.X -= 20;
			// The footer goes at a fixed Y of 385 instead of an offset from the panel, back at the
			// reason's X.
			rect.Y = 385;
			bodyFont.DrawText(null, footerText, rect, DrawTextFormat.Left, textColor);
			// 得点欄
			for(int seat = 0; seat < 4; seat++)
			{
				// 得点
				scoreFont.DrawText(null, scoreTexts[seat], scorePanels[seat].displayArea, DrawTextFormat.Center | DrawTextFormat.VerticalCenter, textColor);
			}
		}
	}
}
