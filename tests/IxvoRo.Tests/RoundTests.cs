/*
 * Plays whole rounds through the Round fixture. It covers one-player scoring inside its panel and
 * the posted result, and two players on their own halves with level and fever at time-up. It
 * covers the challenge replaying a rival's timeline and waiting for its data. It also covers hit
 * values per hammer tier, carrot pulls, time bonuses, fever with its Boss, pause and resume, and
 * the clock's text form. Each round is entered from the main screen and left back to it, and the
 * tests that change profile fields put them back.
 */
using System.Linq;
using IxvoRo.Platform_All;
using UnityEngine;
using WelnoVioLib;
using Xunit;

namespace IxvoRo.Tests
{
    public class RoundTests
    {
        private static T Panel<T>(string name) where T : Component
        {
            // The single and two-player panels are spawned from prefabs, so callers pass names
            // with the (Clone) suffix.
            return GameObject.Find(name).GetComponent<T>();
        }

        [Fact]
        public void SinglePlayer_ScoresHitsInItsPanel_ThenPostsAndKeepsTheResult()
        {
            Round r = Round.Enter(GameControllerHelper.GameState.SinglePlayScreen, 1);
            MainGameController c = r.Controller;
            PlayerProfile player = GameInstance.Instance.Player;
            int firstTime = player.FirstTimePlay, experiences = player.Experiences;
            // Set to 1 so the how-to-play panel shows; the assertion after Begin expects the round
            // to clear it once dismissed.
            player.FirstTimePlay = 1;
            r.Begin();
            Assert.Equal(0, player.FirstTimePlay);

            TargetObject t = r.Rise(TargetObject.ObjType.bear);
            Rect panel = c.Panel[0];
            // Every critter's rect lies within the panel scaled to pixels, for example x between
            // 0.1·width and 0.9·width.
            Assert.All(c.targetObj, o => Assert.True(o.rect.x >= panel.x * Screen.width && o.rect.y >= panel.y * Screen.height
                && o.rect.x <= (panel.x + panel.width) * Screen.width && o.rect.y <= (panel.y + panel.height) * Screen.height));
            r.Hit(t);
            // A bear hit scores 10, starts the combo at 1 and lifts fever by 2.5 to 3.
            Assert.Equal(10, c.Score[0]);
            Assert.Equal(1, c.Combo[0]);
            Assert.InRange(c.FeverValue[0], 2.5f, 3f);

            Assert.True(Game.Wait(() => c.gameState == MainGameController.GameState.gameOver, 70));
            // The round runs out on its own, within a limit of 70, and experience then grows by
            // exactly the round's score.
            Assert.Equal(experiences + c.Score[0], player.Experiences);
            Assert.Equal(c.Score[0].ToString(), Game.Text(Panel<SinglePlayerResult>("SinglePlayerResultPanel(Clone)").CurrentScore));
            // Half a second for the posted score to reach the server before the leaderboard is
            // read.
            Game.Wait(() => false, 0.5f);
            CLeaderBoardResult board = Game.Ask<CLeaderBoardResult>(h => WWWManager.GetLeaderBoard("23", player.ID, 0, 100, true, h.Invoke));
            // The stored best may be higher from earlier runs, so only "at least this round's
            // score" is checked.
            Assert.True(int.Parse(board.PL.Single(row => row.PID.ToString() == player.ID).REST) >= c.Score[0]);
            player.FirstTimePlay = firstTime;
            r.Leave();
        }

        [Fact]
        public void TwoPlayers_ScoreOnTheirOwnHalves_LevelFollowsTheLead_FeverOutlastsTheClock_ResultGetsBothScores()
        {
            Round r = Round.Enter(GameControllerHelper.GameState.DoublePlayScreen, 2);
            MainGameController c = r.Controller;
            r.Begin();
            for (int p = 0; p < 2; p++)
            {
                // The filter runs only inside this Rise call, while p still holds this pass's
                // value.
                TargetObject t = r.Rise(TargetObject.ObjType.bear, o => o.player == p);
                Assert.InRange(t.rect.y, c.Panel[p].y * Screen.height, (c.Panel[p].y + c.Panel[p].height) * Screen.height);
                r.Hit(t);
            }
            Assert.Equal(new[] { 10, 10 }, c.Score);

            c.Score[0] = 60;
            // With 60 to 10 the leader gets level 13 and the other player 8; at 60 to 400 they get
            // 0 and 27, so each level depends on both scores.
            Assert.Equal(new[] { 13, 8 }, new[] { c.getLevel(0), c.getLevel(1) });
            c.Score[1] = 400;
            Assert.Equal(new[] { 0, 27 }, new[] { c.getLevel(0), c.getLevel(1) });

            // One second left with player 0's fever full, so the clock runs out while fever is on.
            c.Timer = 1;
            c.FeverValue[0] = MainGameController.feverMax;
            Assert.True(Game.Wait(() => c.Timer < 0));
            // The clock is past zero yet the Boss is still there and becomes hittable, so fever
            // outlasts the clock.
            TargetObject boss = c.targetObj.Single(o => o.type == TargetObject.ObjType.Boss);
            Assert.True(Game.Wait(() => boss.CanHit && !boss.PicTween.enabled));
            r.Hit(boss);
            // The Boss adds 10 to 14 on top of the 60 set above.
            Assert.InRange(c.Score[0], 70, 74);
            Assert.True(Game.Wait(() => c.gameState == MainGameController.GameState.gameOver));
            TwoPlayerResult result = Panel<TwoPlayerResult>("TwoPlayerResultPanel(Clone)");
            // Player 2's 400, set by hand, reaches the result panel unchanged.
            Assert.Equal(new[] { c.Score[0].ToString(), "400" }, new[] { Game.Text(result.P1Score), Game.Text(result.P2Score) });
            r.Leave();
        }

        [Fact]
        public void Challenge_ReplaysTheRivalsTimeline_ThenShowsBothScoresAndPostsTheOwn()
        {
            Round.Menu();
            Game.Ask<CPlayerProfile>(h => WWWManager.RegisterAnonymousPlayer("Rival", h.Invoke));
            // A posted game of 30 with timeline 5,12,30 is what the challenge then loads as the
            // rival's, as the TimeScoreList assertion shows.
            Game.Ask<bool>(h => WWWManager.PostPlayerGameData(GameInstance.Instance.Player.ID, 30, "5,12,30,", h.Invoke));
            Round r = Round.Enter(GameControllerHelper.GameState.ChallengeMode, 1);
            MainGameController c = r.Controller;
            r.Begin();
            Assert.Equal(new[] { 5, 12, 30 }, r.Simulation.TimeScoreList);
            Assert.NotEqual("", r.Simulation.OppName.text);
            r.Hit(r.Rise(TargetObject.ObjType.bear));

            Assert.True(Game.Wait(() => c.gameState == MainGameController.GameState.gameOver, 70));
            challengeResult result = Panel<challengeResult>("CHALLENGEPANEL");
            // The rival's 30 beats the player's one bear of 10, so the result reads the localised
            // Lose.
            Assert.Equal(new[] { "30", "30", "10", Localization.Get("Lose") }, new[] { r.Simulation.ScoreText.text, result.RivalScore.text, result.PlayerScore.text, result.ResultLabel.text });
            string timeline = null;
            // Polls until the stored timeline differs from the rival's, that is, until this
            // round's own timeline has been posted.
            Assert.True(Game.Wait(() => (timeline = Game.Ask<string>(h => WWWManager.GetPlayerGameData(h.Invoke))) != "5,12,30,"));
            Assert.Matches("^(0,)+(10,)+$", timeline);
            // Counting commas, since each entry ends with one: 59 or 60 entries, zeros until the
            // bear hit and 10 from then on.
            Assert.InRange(timeline.Split(',').Length - 1, 59, 60);
            r.Leave();
        }

        [Fact]
        public void Challenge_WaitsForTheRivalsData_EvenAfterTheHowToPlay()
        {
            Round.Menu();
            PlayerProfile player = GameInstance.Instance.Player;
            int firstTime = player.FirstTimePlay;
            player.FirstTimePlay = 1;
            // Another server address, so the rival's data doesn't arrive and, as the test expects,
            // NetWorkError shows.
            Game.Www.RemoteServerURL = "10.0.0.1";
            Round r = Round.Enter(GameControllerHelper.GameState.ChallengeMode, 1);
            Assert.True(Game.Wait(() => GameObject.Find("HowtoplayPanel/GoBtn") != null));
            GameObject.Find("HowtoplayPanel/GoBtn").SendMessage("OnClick");
            // Kept rather than asserted at once, so the address and first-play flag are put back
            // even when it fails.
            bool shown = Game.Wait(() => r.Simulation.NetWorkError.activeSelf, 5);
            Host.Run(1, false);
            Game.Www.RemoteServerURL = "127.0.0.1";
            player.FirstTimePlay = firstTime;
            Assert.True(shown);
            // Even after the how-to-play is dismissed, the round stays in ready while the rival's
            // data is missing.
            Assert.Equal(MainGameController.GameState.ready, r.Controller.gameState);
            r.Leave();
        }

        [Fact]
        public void Hits_ScoreByHammerTier_BombAndHamsterResetTheCombo_CarrotIsPulledAboveTwoUnits()
        {
            Round r = Round.Enter(GameControllerHelper.GameState.SinglePlayScreen, 1);
            MainGameController c = r.Controller;
            r.Begin();
            TargetObject t = r.Rise(TargetObject.ObjType.bear);
            // Combo is set before each hit to pick the hammer tier: 29 gives tier 0, 59 tier 1 and
            // 1000 tier 2. The bear hit then adds one, 29 → 30.
            c.Combo[0] = 29;
            Assert.Equal(0, c.getHammer(0));
            r.Hit(t);
            Assert.Equal(new[] { 10, 30 }, new[] { c.Score[0], c.Combo[0] });
            t = r.Rise(TargetObject.ObjType.Bombs);
            c.Combo[0] = 59;
            Assert.Equal(1, c.getHammer(0));
            r.Hit(t);
            // The bomb costs 16 at tier 1 (10 → -6) and the hamster 13 at tier 2 (-6 → -19); both
            // drop the combo to 0.
            Assert.Equal(new[] { -6, 0 }, new[] { c.Score[0], c.Combo[0] });
            t = r.Rise(TargetObject.ObjType.Hamester);
            c.Combo[0] = 1000;
            Assert.Equal(2, c.getHammer(0));
            r.Hit(t);
            Assert.Equal(new[] { -19, 0 }, new[] { c.Score[0], c.Combo[0] });

            TargetObject carrot = r.Rise(TargetObject.ObjType.Carrot);
            Vector3 at = carrot.Pic.position;
            r.Hit(carrot);
            // A pull of 1.9 units and a release scores nothing and leaves the picture at its
            // tween's end position.
            r.Touch(at + Vector3.up * 1.9f, TouchPhase.Moved);
            r.Touch(at, TouchPhase.Ended);
            Assert.Equal(-19, c.Score[0]);
            Assert.Equal(carrot.PicTween.to, carrot.Pic.localPosition);
            // Cleared so the achievement checks below see only what the next pulls report.
            Host.ReportedProgress.Clear();
            r.Hit(carrot);
            // Points are read at the current hammer tier before the pull that earns them.
            int points = carrot.RecievePoint[c.getHammer(0)];
            // A pull of 2.1 units passes the two-unit threshold: the carrot scores and leaves the
            // list at once.
            r.Touch(at + Vector3.up * 2.1f, TouchPhase.Moved);
            Assert.Equal(-19 + points, c.Score[0]);
            Assert.DoesNotContain(carrot, c.targetObj);
            Assert.True(Game.Wait(() => Host.ReportedProgress.Exists(p => p.Key == "ACH_CARROTS_1")));
            // One pulled carrot reports only the first carrot achievement; the second carrot below
            // reports the next.
            Assert.DoesNotContain(Host.ReportedProgress, p => p.Key == "ACH_CARROTS_2");
            carrot = r.Rise(TargetObject.ObjType.Carrot);
            r.Hit(carrot);
            r.Touch(carrot.Pic.position + Vector3.up * 2.1f, TouchPhase.Moved);
            Assert.True(Game.Wait(() => Host.ReportedProgress.Exists(p => p.Key == "ACH_CARROTS_2")));
            r.Leave();
        }

        [Fact]
        public void TimeBonus_At500PointsAndEvery100Combo_WaitsForACritterThatCanCarryIt()
        {
            Round r = Round.Enter(GameControllerHelper.GameState.SinglePlayScreen, 1);
            MainGameController c = r.Controller;
            r.Begin();
            TargetObject t = r.Rise(TargetObject.ObjType.Shiba);
            // From the next spawn only bombs rise, so the pending bonus has no critter that can
            // take it until the Shiba rise below.
            r.Only(TargetObject.ObjType.Bombs);
            c.Score[0] = 499;
            r.Hit(t);
            // 499 plus the Shiba's points crosses 500 and leaves the bonus pending.
            Assert.True(c.AddTime[0]);
            TargetObject[] before = c.targetObj.ToArray();
            // A new bomb rises and the flag stays set, so bombs don't take the bonus.
            r.Rise(TargetObject.ObjType.Bombs, o => !before.Contains(o));
            Assert.True(c.AddTime[0]);
            // The next Shiba carries it: its AddTime is set and the player's flag clears.
            TargetObject bonus = r.Rise(TargetObject.ObjType.Shiba, o => o.AddTime);
            Assert.False(c.AddTime[0]);
            float timer = c.Timer;
            r.Hit(bonus);
            // Hitting it adds close to 3 s; the small margin covers the time the hit's own frame
            // ticks off.
            Assert.InRange(c.Timer, timer + 2.9f, timer + 3f);

            t = r.Rise(TargetObject.ObjType.Shiba);
            // 99 plus this hit makes 100, a combo milestone, so a new bonus is pending.
            c.Combo[0] = 99;
            r.Hit(t);
            Assert.True(c.AddTime[0]);
            r.Leave();
        }

        [Fact]
        public void Fever_StartsAt100WithOneBossThatKeepsScoring_AndEndsAfterFeverTime()
        {
            Round r = Round.Enter(GameControllerHelper.GameState.SinglePlayScreen, 1);
            MainGameController c = r.Controller;
            r.Begin();
            c.FeverValue[0] = MainGameController.feverMax;
            // One frame for the controller to act on the full fever value.
            Host.Frame();
            float start = Time.time;
            Assert.True(c.isFeverMode[0]);
            TargetObject boss = c.targetObj.Single(t => t.type == TargetObject.ObjType.Boss);
            // When fever starts, every other critter is already marked hit, and TargetNow matches
            // the list's count.
            Assert.All(c.targetObj, t => Assert.True(t == boss || t.isHit));
            Assert.Equal(c.targetObj.Count, c.TargetNow[0]);

            Assert.True(Game.Wait(() => boss.CanHit && !boss.PicTween.enabled));
            for (int i = 1; i <= 2; i++)
            {
                r.Hit(boss);
                // Each Boss hit scores 10 to 14 and the Boss stays, so the combo keeps counting:
                // after two hits the score is 20 to 28.
                Assert.InRange(c.Score[0], 10 * i, 14 * i);
                Assert.Equal(i, c.Combo[0]);
            }
            Assert.True(Game.Wait(() => !c.isFeverMode[0]));
            // Fever lasts feverTime, within 0.1 s, from the frame it started.
            Assert.InRange(Time.time - start, MainGameController.feverTime - 0.1f, MainGameController.feverTime + 0.1f);
            Assert.True(Game.Wait(() => !c.targetObj.Contains(boss)));
            Assert.Equal(c.targetObj.Count, c.TargetNow[0]);
            r.Leave();
        }

        [Fact]
        public void Pause_StopsTheClock_AndResumeReplaysReadyGo()
        {
            Round r = Round.Enter(GameControllerHelper.GameState.SinglePlayScreen, 1);
            MainGameController c = r.Controller;
            r.Begin();
            c.pauseButton.SendMessage("OnClick");
            Assert.Equal(MainGameController.GameState.Pause, c.gameState);
            Assert.True(c.PausePanel.activeSelf);
            float timer = c.Timer;
            Host.Run(2, false);
            // Two seconds of paused frames leave the timer exactly as it was.
            Assert.Equal(timer, c.Timer);

            c.resume.SendMessage("OnClick");
            // Resume hides the pause panel and shows the ready panel again, while the state stays
            // Pause until ready and go have played.
            Assert.True(Game.Wait(() => c.ReadyText[0].transform.parent.gameObject.activeSelf));
            Assert.False(c.PausePanel.activeSelf);
            Assert.Equal(MainGameController.GameState.Pause, c.gameState);
            Assert.True(Game.Wait(() => c.gameState == MainGameController.GameState.Running));
            Assert.Equal(timer, c.Timer);
            r.Leave();
        }

        [Fact]
        public void TimeToString_GivesMinutesAndSeconds_AndZeroBelowZero()
        {
            // 75.9 s gives 01:15 with the fraction dropped, and 600 s gives 10:00; zero and
            // negative times both give 00:00.
            Assert.Equal(new[] { "01:15", "00:05", "10:00", "00:00", "00:00" }, new[] { 75.9f, 5.5f, 600f, 0f, -3f }.Select(MainGameController.TimeToString));
        }
    }
}
