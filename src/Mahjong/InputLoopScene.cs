/*
 * Runs the team-selection input loop: it starts the scene if the view controller reports a change,
 * then reads one command per pass and acts on it. The loop ends when the controller stops running
 * or a command finishes it. Team and move commands edit the team select screen's member order in
 * place, while Back, Decide and a confirmed Load request a scene exit with the matching code. Each
 * pass then calls FrameWait.WaitWithInput(10). Any exception is logged with the class and method
 * name and rethrown.
 */
using System;
using System.Reflection;

namespace Mahjong
{
    public class InputLoopScene
    {
        public void OnEnter()
        {

        }


        public void RunInputLoop()
        {
            try
            {

            if (Game.viewController.IsSceneChanged())
            {
                Game.viewController.BeginScene();
            }

            // endFlag is set by the exiting commands so the loop stops right after requesting the
            // exit.
            bool endFlag = false;


            while (Game.viewController.IsRunning() && !endFlag)
            {
                GameData.OpCode code = Game.viewController.ReadCommand();
                switch (code)
                {
                    case GameData.OpCode.Back:
                        {
                            //画面リセット
                            Game.viewController.RequestExit(ExitCode.Reset);
                            endFlag = true;
                            break;
                        }
                    case GameData.OpCode.Decide:
                        {
                            // Whatever was chosen on screen, Decide stores Team1 with the fixed
                            // order Card3, Card5, Card4, Card2, Card1; since MemberOrder returns
                            // the screen's own array, these writes also change the screen's order.
                            Game.teamSelectScreen.SelectedTeam = TileCodes.TeamId.Team1;
                            Game.teamSelectScreen.MemberOrder[0] = TileCodes.CardData.Card3;
                            Game.teamSelectScreen.MemberOrder[1] = TileCodes.CardData.Card5;
                            Game.teamSelectScreen.MemberOrder[2] = TileCodes.CardData.Card4;
                            Game.teamSelectScreen.MemberOrder[3] = TileCodes.CardData.Card2;
                            Game.teamSelectScreen.MemberOrder[4] = TileCodes.CardData.Card1;
                            Game.viewController.SetTeam(Game.teamSelectScreen.SelectedTeam, Game.teamSelectScreen.MemberOrder);

                            // loadRequested false separates this exit from the Load branch, which
                            // sets it true before the same Menu exit.
                            Game.viewController.loadRequested = false;
                            Game.viewController.RequestExit(ExitCode.Menu);
                            endFlag = true;
                            break;
                        }
                    case GameData.OpCode.Load:
                        {
                            Game.viewController.loadRequested = false;
                            // RunLoadTeam returns its own command; only Load leads to an exit, and
                            // any other result keeps the loop running with loadRequested left
                            // false.
                            code = Game.saveLoadScreen.RunLoadTeam();
                            if (code == GameData.OpCode.Load)
                            {
                                Game.viewController.loadRequested = true;
                                Game.viewController.RequestExit(ExitCode.Menu);
                                endFlag = true;
                            }
                            break;
                        }
                    case GameData.OpCode.TeamSelect1:
                        {
                            Game.teamSelectScreen.LoadMemberOrder(TileCodes.TeamId.Team1);
                            break;
                        }
                    case GameData.OpCode.TeamSelect2:
                        {
                            Game.teamSelectScreen.LoadMemberOrder(TileCodes.TeamId.Team2);
                            break;
                        }
                    case GameData.OpCode.TeamSelect3:
                        {
                            Game.teamSelectScreen.LoadMemberOrder(TileCodes.TeamId.Team3);
                            break;
                        }
                    case GameData.OpCode.TeamSelect4:
                        {
                            Game.teamSelectScreen.LoadMemberOrder(TileCodes.TeamId.Team4);
                            break;
                        }
                    case GameData.OpCode.TeamSelect5:
                        {
                            // The fifth team button maps to Team0, not to a Team5.
                            Game.teamSelectScreen.LoadMemberOrder(TileCodes.TeamId.Team0);
                            break;
                        }
                    case GameData.OpCode.MoveForward1:
                        {
                            // MoveForwardN swaps member N with the one before it, so MoveForward1
                            // exchanges the first two.
                            Game.teamSelectScreen.SwapMembers(1);
                            break;
                        }
                    case GameData.OpCode.MoveForward2:
                        {
                            Game.teamSelectScreen.SwapMembers(2);
                            break;
                        }
                    case GameData.OpCode.MoveForward3:
                        {
                            Game.teamSelectScreen.SwapMembers(3);
                            break;
                        }
                    case GameData.OpCode.MoveForward4:
                        {
                            Game.teamSelectScreen.SwapMembers(4);
                            break;
                        }
                    // Title is read but has no effect.
                    case GameData.OpCode.Title:
                        {
                            break;
                        }
                }
                // Runs after every command, including exiting ones, before the loop condition is
                // checked again.
                FrameWait.WaitWithInput(10);
            }
        }
        catch (Exception e)
        {
            // ToString here gives the class name, which is paired with the method name for the log
            // entry.
            ErrorLog.Write(ToString(), MethodBase.GetCurrentMethod().Name);
            throw e;
        }
    }
}
}
