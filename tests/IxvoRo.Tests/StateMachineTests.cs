/*
 * Drives the game controller's state machine and watches which UI controller is current. One test
 * checks that Init moves through StartUp to the main screen with no further calls. The other
 * checks that Escape leaves single play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace IxvoRo.Tests
{
    public class StateMachineTests
    {
        [Fact]
        public void Game_GoesFromInitThroughStartUpToMainScreen_OnItsOwn()
        {
            Game.Start();
            List<Type> screens = new List<Type>();

            GameController.ChangeState(GameControllerHelper.GameState.Init);
            // Polls until the main screen shows and records a controller type only when it differs
            // from the last one seen, so a screen that stays current over several polls is listed
            // once.
            Game.Wait(() =>
            {
                Type screen = GameController.CurrentUIController.GetType();
                if (screens.Count == 0 || screens[screens.Count - 1] != screen)
                {
                    screens.Add(screen);
                }
                return screen == typeof(MainUIController);
            });

            Assert.Equal(new[] { typeof(InitUIController), typeof(StartUpUIController), typeof(MainUIController) }, screens);
            Assert.Equal(GameControllerHelper.GameState.MainScreen, GameController.GetState());
        }

        [Fact]
        public void EscapeKey_InSinglePlay_ReturnsToMainScreen()
        {
            Game.Start();
            GameController.ChangeState(GameControllerHelper.GameState.SinglePlayScreen);
            Assert.True(Game.Wait(() => GameController.CurrentUIController is SinglePlayScreenUIController));

            // One frame runs before the key press to confirm the state is still SinglePlay. The
            // frame after the press is where Escape must turn into MainScreen.
            Host.Frame();
            Assert.Equal(GameControllerHelper.GameState.SinglePlayScreen, GameController.GetState());
            Host.PressKey(KeyCode.Escape);
            Host.Frame();

            Assert.Equal(GameControllerHelper.GameState.MainScreen, GameController.GetState());
            Assert.True(Game.Wait(() => GameController.CurrentUIController is MainUIController));
        }
    }
}
