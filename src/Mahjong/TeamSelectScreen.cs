/*
 * Drives the team selection screen: five schools' members are laid out as rows of sprites with a
 * pick button per row, and a top row shows the current member order held in memberOrder. OnLoad
 * builds every sprite and button once and loads Team1's order. Reset rebuilds the draw lists and
 * reads win counts from the save data to decide whether the fifth row and its button are unlocked.
 * The input loop calls LoadMemberOrder and SwapMembers, and Update refreshes the top-row sprites
 * from memberOrder every frame.
 */
using System.Drawing;

namespace Mahjong
{
    public class TeamSelectScreen : Widget
    {
        /// <summary>
        /// Values match the first picture id of each sprite group: 0 and 1 for the backgrounds, 2
        /// for the order row, 7, 12, 17, 22 and 27 for the team rows, and 32 for the picture
        /// capacity.
        /// </summary>
        enum SlotLayout
        {
            Row1 = 0,
            Row2 = 1,
            Row3 = 2,
            Row4 = 7,
            Row5 = 12,
            Locked = 17,
            Fallback = 22,
            Button = 27,
            Footer = 32
        }
        public enum TeamMember
        {
            Member0 = 0,
            Member1,
            Member2,
            Member3,
            Member4,
            Member5,
            Member6,
            Member7,
            Member8 = 8,
            Member9,
            Member10,
            Member11,
            Member12
        }
        enum TierLevel
        {
            Tier0 = 0,

            Tier1,
            Tier2,
            Tier3,
            Tier4,
            Tier9 = 9
        }

        /// <summary>
        /// SelectedTeam and MemberOrder expose the fields directly; the getter returns the array
        /// itself, so callers that index into it edit this screen's order.
        /// </summary>
        public TileCodes.TeamId SelectedTeam
        {
            get
            {
                return selectedTeam;
            }
            set
            {
                selectedTeam = value;
            }
        }
        public TileCodes.CardData[] MemberOrder
        {
            get
            {
                return memberOrder;
            }
            set
            {
                memberOrder = value;
            }
        }

        /// <summary>
        /// Picture ids 0 and 1; both are replaced with image-backed sprites in OnLoad.
        /// </summary>
        CharacterSprite background = new CharacterSprite(0);
        CharacterSprite textBackground = new CharacterSprite(1);

        /// <summary>
        /// Each array holds five entries because the static memberCount is set before any instance
        /// field initializer runs.
        /// </summary>
        StarEffect[] orderSprites = new StarEffect[memberCount];
        StarEffect[] team1Sprites = new StarEffect[memberCount];
        StarEffect[] team2Sprites = new StarEffect[memberCount];
        StarEffect[] team3Sprites = new StarEffect[memberCount];
        StarEffect[] team4Sprites = new StarEffect[memberCount];
        StarEffect[] team0Sprites = new StarEffect[memberCount];
        /// <summary>
        /// hiddenTeamSprites show empty cards in the fifth row while no team has a win.
        /// </summary>
        StarEffect[] hiddenTeamSprites = new StarEffect[memberCount];

        /// <summary>
        /// Button ids 0 to 11 fill the tooltip capacity of 12.
        /// </summary>
        Button teamButton1 = new Button(0);
        Button teamButton2 = new Button(1);
        Button teamButton3 = new Button(2);
        Button teamButton4 = new Button(3);
        Button teamButton5 = new Button(4);

        Button moveButton1 = new Button(5);
        Button moveButton2 = new Button(6);
        Button moveButton3 = new Button(7);
        Button moveButton4 = new Button(8);
        Button decideButton = new Button(9);
        Button backButton = new Button(10);
        Button loadButton = new Button(11);

        MessageLabel schoolLabel = new MessageLabel(0);
        MessageLabel orderLabel = new MessageLabel(1);
        /// <summary>
        /// Win labels use label ids 4 to 8, within the label capacity of 9.
        /// </summary>
        MessageLabel[] winLabels = new MessageLabel[memberCount];

        /// <summary>
        /// Defaults to Team1 and is set back to it by each OnLoad.
        /// </summary>
        TileCodes.TeamId selectedTeam = TileCodes.TeamId.Team1;

        /// <summary>
        /// Current order of the five members for selectedTeam, read by Update and edited in place
        /// by SwapMembers and the input loop.
        /// </summary>
        TileCodes.CardData[] memberOrder = new TileCodes.CardData[memberCount];
        static int memberCount = 5;
        public TeamSelectScreen()
        {
            enabled = true;
            // Capacities are 32 pictures for ids 0 to 31, 12 tooltips for the buttons and 9 labels
            // for ids up to 8.
            toggleMode = false;

            for (int i = 0; i < memberCount; i++)
            {
                winLabels[i] = new MessageLabel(4 + i);
            }


            pictures.Allocate(32);
            tooltips.Allocate(12);
            labels.Allocate(9);
        }
        public override void OnLoad()
        {
            int x = 0;
            int y = 0;
            int columnStep = 0;
            int rowStep = 0;


            // team1Sprites[0] doubles as a first-run check, so all sprites and buttons are built
            // only once.
            if (team1Sprites[0] == null)
            {
                // Each row asks its school for member types by position, so column i shows member
                // i.
                HighSchool school = Game.schools.GetSchool(TileCodes.TeamId.Team1);
                for (int i = 0; i < memberCount; i++)
                {
                    // The top row starts from Team1's members and is refreshed from memberOrder in
                    // Update.
                    orderSprites[i] = new StarEffect(2 + i, school.GetMemberType(i));
                }
                x = 200;
                y = 20;
                columnStep = 80;
                rowStep = 80;
                // Columns are 80 apart, at x 200, 280, 360, 440 and 520, the same spacing as every
                // team row below.
                orderSprites[0].location.X = x;
                orderSprites[0].location.Y = y;
                orderSprites[1].location.X = x + columnStep;
                orderSprites[1].location.Y = y;
                orderSprites[2].location.X = x + (columnStep * 2);
                orderSprites[2].location.Y = y;
                orderSprites[3].location.X = x + (columnStep * 3);
                orderSprites[3].location.Y = y;
                orderSprites[4].location.X = x + (columnStep * 4);
                orderSprites[4].location.Y = y;

                school = Game.schools.GetSchool(TileCodes.TeamId.Team1);
                for (int i = 0; i < memberCount; i++)
                {
                    team1Sprites[i] = new StarEffect(7 + i, school.GetMemberType(i));
                }
                // The first team row sits one step plus 30 below the order row: 20 + 80 + 30 =
                // 130; the rows after it follow at 210, 290, 370 and 450.
                y = y + rowStep + 30;
                team1Sprites[0].location.X = x;
                team1Sprites[0].location.Y = y;
                team1Sprites[1].location.X = x + columnStep;
                team1Sprites[1].location.Y = y;
                team1Sprites[2].location.X = x + (columnStep * 2);
                team1Sprites[2].location.Y = y;
                team1Sprites[3].location.X = x + (columnStep * 3);
                team1Sprites[3].location.Y = y;
                team1Sprites[4].location.X = x + (columnStep * 4);
                team1Sprites[4].location.Y = y;

                y += rowStep;
                school = Game.schools.GetSchool(TileCodes.TeamId.Team2);
                for (int i = 0; i < memberCount; i++)
                {
                    team2Sprites[i] = new StarEffect(12 + i, school.GetMemberType(i));
                }
                team2Sprites[0].location.X = x;
                team2Sprites[0].location.Y = y;
                team2Sprites[1].location.X = x + columnStep;
                team2Sprites[1].location.Y = y;
                team2Sprites[2].location.X = x + (columnStep * 2);
                team2Sprites[2].location.Y = y;
                team2Sprites[3].location.X = x + (columnStep * 3);
                team2Sprites[3].location.Y = y;
                team2Sprites[4].location.X = x + (columnStep * 4);
                team2Sprites[4].location.Y = y;

                y += rowStep;
                school = Game.schools.GetSchool(TileCodes.TeamId.Team3);
                for (int i = 0; i < memberCount; i++)
                {
                    team3Sprites[i] = new StarEffect(17 + i, school.GetMemberType(i));
                }
                team3Sprites[0].location.X = x;
                team3Sprites[0].location.Y = y;
                team3Sprites[1].location.X = x + columnStep;
                team3Sprites[1].location.Y = y;
                team3Sprites[2].location.X = x + (columnStep * 2);
                team3Sprites[2].location.Y = y;
                team3Sprites[3].location.X = x + (columnStep * 3);
                team3Sprites[3].location.Y = y;
                team3Sprites[4].location.X = x + (columnStep * 4);
                team3Sprites[4].location.Y = y;

                y += rowStep;
                school = Game.schools.GetSchool(TileCodes.TeamId.Team4);
                for (int i = 0; i < memberCount; i++)
                {
                    team4Sprites[i] = new StarEffect(22 + i, school.GetMemberType(i));
                }
                team4Sprites[0].location.X = x;
                team4Sprites[0].location.Y = y;
                team4Sprites[1].location.X = x + columnStep;
                team4Sprites[1].location.Y = y;
                team4Sprites[2].location.X = x + (columnStep * 2);
                team4Sprites[2].location.Y = y;
                team4Sprites[3].location.X = x + (columnStep * 3);
                team4Sprites[3].location.Y = y;
                team4Sprites[4].location.X = x + (columnStep * 4);
                team4Sprites[4].location.Y = y;

                y += rowStep;
                // The fifth row holds Team0, the team linked to the fifth button.
                school = Game.schools.GetSchool(TileCodes.TeamId.Team0);
                for (int i = 0; i < memberCount; i++)
                {
                    team0Sprites[i] = new StarEffect(27 + i, school.GetMemberType(i));
                }
                team0Sprites[0].location.X = x;
                team0Sprites[0].location.Y = y;
                team0Sprites[1].location.X = x + columnStep;
                team0Sprites[1].location.Y = y;
                team0Sprites[2].location.X = x + (columnStep * 2);
                team0Sprites[2].location.Y = y;
                team0Sprites[3].location.X = x + (columnStep * 3);
                team0Sprites[3].location.Y = y;
                team0Sprites[4].location.X = x + (columnStep * 4);
                team0Sprites[4].location.Y = y;

                // The empty-card sprites share ids 27 to 31 and the same positions as
                // team0Sprites, so either set fills the fifth row.
                hiddenTeamSprites[0] = new StarEffect(27, TileCodes.CardData.Empty);
                hiddenTeamSprites[1] = new StarEffect(28, TileCodes.CardData.Empty);
                hiddenTeamSprites[2] = new StarEffect(29, TileCodes.CardData.Empty);
                hiddenTeamSprites[3] = new StarEffect(30, TileCodes.CardData.Empty);
                hiddenTeamSprites[4] = new StarEffect(31, TileCodes.CardData.Empty);
                hiddenTeamSprites[0].location.X = x;
                hiddenTeamSprites[0].location.Y = y;
                hiddenTeamSprites[1].location.X = x + columnStep;
                hiddenTeamSprites[1].location.Y = y;
                hiddenTeamSprites[2].location.X = x + (columnStep * 2);
                hiddenTeamSprites[2].location.Y = y;
                hiddenTeamSprites[3].location.X = x + (columnStep * 3);
                hiddenTeamSprites[3].location.Y = y;
                hiddenTeamSprites[4].location.X = x + (columnStep * 4);
                hiddenTeamSprites[4].location.Y = y;

                //背景
                ParameterSet parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\背景林道.jpg,幅=791,縦=542,横=791,縦=542,X=0,Y=0,");
                // The image-backed sprites replace the ones created by the field initializers and
                // keep ids 0 and 1.
                background = new CharacterSprite(0, parameters);
                parameters = new ParameterSet("#初期画像,0x0000FFFF,Image\\文字表示BG.png,幅=710,縦=520,横=750,縦=520,X=40,Y=10,");
                textBackground = new CharacterSprite(1, parameters);
                textBackground.SetTint(0xCFFFFFFFu);
                // The heading and the prompt above the order row are fixed text at y 40 and 100.
                schoolLabel.SetText(TextStyle.Large, "チャレンジ高校");
                schoolLabel.SetBounds(55, 40, 200, 30);
                orderLabel.SetText(TextStyle.Normal, "順番の入れ替え→\u3000\u3000 先鋒");
                orderLabel.SetBounds(60, 100, 200, 30);

                x = 70;
                y = 135;
                rowStep = 80;
                // Team buttons sit at x 70, y 135 to 455 in steps of 80, five pixels below each
                // sprite row.
                teamButton1.Setup(GameData.OpCode.TeamSelect1, Anchor.Normal, Alignment.Push, x, y);
                teamButton2.Setup(GameData.OpCode.TeamSelect2, Anchor.Normal, Alignment.Push, x, y + rowStep);
                teamButton3.Setup(GameData.OpCode.TeamSelect3, Anchor.Normal, Alignment.Push, x, y + rowStep * 2);
                teamButton4.Setup(GameData.OpCode.TeamSelect4, Anchor.Normal, Alignment.Push, x, y + rowStep * 3);
                teamButton5.Setup(GameData.OpCode.TeamSelect5, Anchor.Normal, Alignment.Push, x, y + rowStep * 4);

                x = 286;
                y = 92;
                columnStep = 80;
                // moveButtonN sends MoveForwardN and is placed at x 286 + 80(N-1) along the order
                // row.
                moveButton1.Setup(GameData.OpCode.MoveForward1, Anchor.Narrow, Alignment.Push, x, y);
                moveButton2.Setup(GameData.OpCode.MoveForward2, Anchor.Narrow, Alignment.Push, x + columnStep, y);
                moveButton3.Setup(GameData.OpCode.MoveForward3, Anchor.Narrow, Alignment.Push, x + columnStep * 2, y);
                moveButton4.Setup(GameData.OpCode.MoveForward4, Anchor.Narrow, Alignment.Push, x + columnStep * 3, y);
                // Decide, Load and Back are stacked at x 620, y 100, 160 and 220.
                decideButton.Setup(GameData.OpCode.Decide, Anchor.Normal, Alignment.Push, 620, 100);
                loadButton.Setup(GameData.OpCode.Load, Anchor.Normal, Alignment.Push, 620, 160);
                backButton.Setup(GameData.OpCode.Back, Anchor.Normal, Alignment.Push, 620, 220);

                int labelX = 0;
                // Every button label uses the same white text, offset 6 pixels down.
                int labelY = 6;
                // Team button labels come from the school names, with the fifth using Team0.
                string schoolName = Game.schools.GetSchoolName(TileCodes.TeamId.Team1);
                teamButton1.SetLabel(TextStyle.Normal, schoolName, System.Drawing.Color.White, labelX, labelY);
                schoolName = Game.schools.GetSchoolName(TileCodes.TeamId.Team2);
                teamButton2.SetLabel(TextStyle.Normal, schoolName, System.Drawing.Color.White, labelX, labelY);
                schoolName = Game.schools.GetSchoolName(TileCodes.TeamId.Team3);
                teamButton3.SetLabel(TextStyle.Normal, schoolName, System.Drawing.Color.White, labelX, labelY);
                schoolName = Game.schools.GetSchoolName(TileCodes.TeamId.Team4);
                teamButton4.SetLabel(TextStyle.Normal, schoolName, System.Drawing.Color.White, labelX, labelY);
                schoolName = Game.schools.GetSchoolName(TileCodes.TeamId.Team0);
                teamButton5.SetLabel(TextStyle.Normal, schoolName, System.Drawing.Color.White, labelX, labelY);
                moveButton1.SetLabel(TextStyle.Normal, "前へ", System.Drawing.Color.White, labelX, labelY);
                moveButton2.SetLabel(TextStyle.Normal, "前へ", System.Drawing.Color.White, labelX, labelY);
                moveButton3.SetLabel(TextStyle.Normal, "前へ", System.Drawing.Color.White, labelX, labelY);
                moveButton4.SetLabel(TextStyle.Normal, "前へ", System.Drawing.Color.White, labelX, labelY);
                decideButton.SetLabel(TextStyle.Normal, "決定", System.Drawing.Color.White, labelX, labelY);
                loadButton.SetLabel(TextStyle.Normal, "ロード", System.Drawing.Color.White, labelX, labelY);
                backButton.SetLabel(TextStyle.Normal, "戻る", System.Drawing.Color.White, labelX, labelY);
            }
            // Runs on every OnLoad, so each visit starts with Team1 selected in its default order.
            LoadMemberOrder(TileCodes.TeamId.Team1);
        }
        public override void Reset()
        {
            // Each Reset refills the draw lists, so it must follow OnLoad; the three action
            // buttons return to Normal on every visit.
            decideButton.SetState(ButtonState.Normal);
            backButton.SetState(ButtonState.Normal);
            loadButton.SetState(ButtonState.Normal);

            //背景
            pictures.Add(background);
            pictures.Add(textBackground);
            labels.Add(schoolLabel);
            labels.Add(orderLabel);
            for (int i = 0; i < memberCount; i++)
            {
                pictures.Add(orderSprites[i]);
                // Each pass adds one sprite per row for column i, so the picture list holds the
                // order and team rows column by column.
                pictures.Add(team1Sprites[i]);
                pictures.Add(team2Sprites[i]);
                pictures.Add(team3Sprites[i]);
                pictures.Add(team4Sprites[i]);
                pictures.Add(team0Sprites[i]);
                labels.Add(winLabels[i]);
            }

            tooltips.Add(teamButton1);
            tooltips.Add(teamButton2);
            tooltips.Add(teamButton3);
            tooltips.Add(teamButton4);
            tooltips.Add(teamButton5);
            tooltips.Add(moveButton1);
            tooltips.Add(moveButton2);
            tooltips.Add(moveButton3);
            tooltips.Add(moveButton4);
            tooltips.Add(decideButton);
            tooltips.Add(backButton);
            tooltips.Add(loadButton);

            // Load is added to the list but left disabled.
            loadButton.SetAvailability(ButtonState.Disabled);

            //優勝回数の集計
            int totalWins = 0;
            int winningTeams = 0;
            // Only teams 0 to 3 are counted. For example, wins {2, 0, 1, 0} give totalWins 3 and
            // winningTeams 2, so hasWins is true and allTeamsWon is false.
            for (int team = 0; team < 4; team++)
            {
                int wins = Game.saveData.GetWinCount(team);
                totalWins = totalWins + wins;
                if (wins > 0)
                {
                    winningTeams++;
                }
            }

            // Both flags are cleared first so values from an earlier visit never carry over.
            Game.viewController.hasWins = false;
            if (totalWins > 0)
            {
                Game.viewController.hasWins = true;
            }

            Game.viewController.allTeamsWon = false;
            if (winningTeams == 4)
            {
                Game.viewController.allTeamsWon = true;
            }

            // Each label shows GetWinCount(i) for i from 0 to 4, and Update places it under the
            // matching team button.
            for (int i = 0; i < memberCount; i++)
            {
                int wins = Game.saveData.GetWinCount(i);
                winLabels[i].SetText(TextStyle.Normal, "優勝回数\u3000" + wins.ToString() + "回");
            }

            // The fifth row shows the Team0 sprites once any win exists, and empty cards
            // otherwise.
            for (int i = 0; i < memberCount; i++)
            {
                if (Game.viewController.hasWins)
                {
                    pictures.Add(team0Sprites[i]);
                }
                else
                {
                    pictures.Add(hiddenTeamSprites[i]);
                }
            }
        }
        public void SwapMembers(int index)
        {
            // Swaps positions index-1 and index, so valid indexes are 1 to 4. For example, order
            // A,B,C,D,E with SwapMembers(2) becomes A,C,B,D,E.
            TileCodes.CardData member = memberOrder[index - 1];
            memberOrder[index - 1] = memberOrder[index];
            memberOrder[index] = member;
        }
        public void LoadMemberOrder(TileCodes.TeamId team)
        {
            // selectedTeam is stored before the range check, so an out-of-range team becomes the
            // selection while memberOrder keeps its previous contents.
            selectedTeam = team;
            if (team < TileCodes.TeamId.Team0 || team > TileCodes.TeamId.Team4)
            {
                return;
            }
            HighSchool school = Game.schools.GetSchool(team);
            for (int i = 0; i < memberCount; i++)
            {
                // Overwrites any swaps made so far with the school's default order.
                memberOrder[i] = school.GetMemberType(i);
            }
        }
        public override void Update(double elapsed)
        {
            // base.Update runs first, then this frame's layout and sprites are refreshed.
            base.Update(elapsed);
            // Win labels sit 40 below each team button, at y 175, 255, 335, 415 and 495 at x 70.
            int x = 70;
            int y = 175;
            int step = 80;
            winLabels[0].SetBounds(x, y, 200, 30);
            winLabels[1].SetBounds(x, y + step, 200, 30);
            winLabels[2].SetBounds(x, y + step * 2, 200, 30);
            winLabels[3].SetBounds(x, y + step * 3, 200, 30);
            winLabels[4].SetBounds(x, y + step * 4, 200, 30);

            // Looking up each slot every frame makes a swap or team change show on the next
            // Update.
            Character character = Game.config.GetById(memberOrder[0]);
            orderSprites[0].SetSprite(character);
            character = Game.config.GetById(memberOrder[1]);
            orderSprites[1].SetSprite(character);
            character = Game.config.GetById(memberOrder[2]);
            orderSprites[2].SetSprite(character);
            character = Game.config.GetById(memberOrder[3]);
            orderSprites[3].SetSprite(character);
            character = Game.config.GetById(memberOrder[4]);
            orderSprites[4].SetSprite(character);

            // The fifth team button is enabled only when each of teams 0 to 3 has at least one
            // win, as computed in Reset.
            if (Game.viewController.allTeamsWon)
            {
                teamButton5.SetAvailability(ButtonState.Normal);
            }
            else
            {
                teamButton5.SetAvailability(ButtonState.Disabled);
            }
        }
        public override void DrawSprites()
        {
            base.DrawSprites();
        }
        public override GameData.UpdateResult HandleKey(Placement placement)
        {
            // Keys, commands and clicks are all handed to the tooltips list, and HandleKey returns
            // its result unchanged.
            return tooltips.HandleInput(placement);
        }
        public override void HandleCommand(Placement placement)
        {
            tooltips.ProcessUpdate(placement);
        }
        public override void Select(Point point)
        {
            tooltips.HandleClick(point);
        }
    }
}
