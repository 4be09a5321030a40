/*
 * Builds a round's scene by hand and drives it like a player. Enter goes from the main screen into
 * a state and registers the panels the round loads. It then wires a MainGameController, plus a
 * ScoreSimulation for the challenge, to bare objects carrying only the components they read.
 * Begin, Rise, Hit and Touch play the round, and Leave returns to the main screen. The critter
 * prefabs and panels are static and made once, so every round shares them. Rise and Only steer
 * which critter spawns next by swapping Controller.Prefab, and Rise puts back the array it found.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace IxvoRo.Tests
{
    /// <summary>
    /// A round's scene, built once its state's (empty) scene has loaded: the objects that
    /// MainGameController, ScoreSimulation and TargetObject read, the critter prefabs (Prefab[i] is
    /// ObjType i, so 7 is the fever Boss) and the panels that the round loads from Resources.
    /// </summary>
    internal sealed class Round
    {
        /// <summary>
        /// One prefab per enum value in declaration order, so Critters[(int)type] is that type's
        /// prefab; Only relies on this indexing.
        /// </summary>
        public static readonly GameObject[] Critters = Enum.GetValues(typeof(TargetObject.ObjType)).Cast<TargetObject.ObjType>().Select(Critter).ToArray();
        /// <summary>
        /// Used for every hammer and particle effect; it holds nothing but its Transform.
        /// </summary>
        private static readonly GameObject s_effect = Asset(new GameObject("Effect"));
        private static readonly GameObject s_label = Asset(With<TweenPosition>(Add<UILabel>(null, "ScoreAdd")).gameObject);
        /// <summary>
        /// Static initialisers run once, so these panels are registered under Round/ a single time,
        /// while Enter registers them again at the game's own paths for each round.
        /// </summary>
        private static readonly GameObject s_howTo = HowTo();
        private static readonly GameObject s_challenge = ChallengePanel();
        private static readonly GameObject s_single = SinglePanel();
        private static readonly GameObject s_two = TwoPanel();

        public MainGameController Controller;
        public ScoreSimulation Simulation;

        /// <summary>
        /// The main screen, with the player logged into the server (through the start-up screen
        /// again where a round was left or a new device has not logged in).
        /// </summary>
        public static void Menu()
        {
            Game.Start();
            // Ready needs both the main-menu controller and a finished server login; it is checked
            // before the state change and waited on after it.
            Func<bool> ready = () => GameController.CurrentUIController is MainUIController && GameInstance.Instance.Player.IsLoggedIntoServer;
            if (!ready())
            {
                GameController.ChangeState(GameControllerHelper.GameState.StartUp);
            }
            Assert.True(Game.Wait(ready));
            // Lets the main screen run for 0.2 s more before the caller changes state.
            Host.Run(0.2f, false);
        }

        public static Round Enter(GameControllerHelper.GameState state, int players)
        {
            Menu();
            // Kept so the wait below can tell when the new state's controller has replaced the
            // menu's.
            FSMBase menu = GameController.CurrentUIController;
            GameController.ChangeState(state);
            Assert.True(Game.Wait(() => GameController.CurrentUIController != menu));
            // Registered before the round objects below are made, so the round finds these panels
            // when it loads them.
            Host.AddResource("Prefabs/NewUI/HowtoplayPanel", s_howTo);
            Host.AddResource("Prefabs/GameUI/CHALLENGEPANEL", s_challenge);
            Host.AddResource("Prefabs/GameUI/SinglePlayerResultPanel", s_single);
            Host.AddResource("Prefabs/GameUI/TwoPlayerResultPanel", s_two);

            Transform ui = new GameObject("UI Root").transform;
            ui.gameObject.AddComponent<UIRoot>();
            new GameObject("Main Camera").AddComponent<Camera>();
            GameObject go = new GameObject("MainGame");
            MainGameController c = go.AddComponent<MainGameController>();
            c.player = players;
            c.MudFrontSprite = new Sprite[4];
            // One player plays in a rectangle inside the screen, two players in the lower and
            // upper halves; these are screen fractions that RoundTests scales by Screen.width and
            // Screen.height.
            c.Panel = players == 1 ? new[] { new Rect(0.1f, 0.1f, 0.8f, 0.7f) } : new[] { new Rect(0, 0, 1, 0.5f), new Rect(0, 0.5f, 1, 0.5f) };
            // A copy, so whatever the round or Rise and Only do to Prefab never reaches Critters.
            c.Prefab = (GameObject[])Critters.Clone();
            c.HammerPerfab = new[] { s_effect, s_effect, s_effect };
            c.ParticleEffect = new[] { s_effect, s_effect, s_effect, s_effect };
            c.LabelPanel = ui;
            c.ScoreAddprefab = s_label;
            c.UICam = Add<Camera>(ui);
            c.TimeRemain = Add<UIProgressBar>(ui);
            c.TimeRemainLabel = Add<UILabel>(Add<UILabel>(ui).transform);
            c.pauseButton = With<UIEventListener>(Add<TweenScale>(ui));
            c.PausePanel = Obj(ui, "PausePanel");
            Add<TweenScale>(c.PausePanel.transform, "Background");
            c.resume = Add<UIEventListener>(c.PausePanel.transform);
            c.Exit = Add<UIEventListener>(c.PausePanel.transform);
            c.replay = Add<UIEventListener>(c.PausePanel.transform);
            c.FeverBar = new UIProgressBar[players];
            c.FeverAlpha = new TweenAlpha[players];
            c.ComboText = new UILabel[players];
            c.ScoreText = new UILabel[players];
            c.TimeUpLabel = new UILabel[players];
            c.ReadyText = new GameObject[players];
            c.GoText = new GameObject[players];
            // One set of fever, combo, score, time-up and ready/go objects per player, indexed
            // like Panel.
            for (int i = 0; i < players; i++)
            {
                c.FeverBar[i] = With<UIProgressBar>(Add<TweenColor>(ui));
                c.FeverAlpha[i] = Add<TweenAlpha>(ui);
                c.ComboText[i] = With<UILabel>(Add<TweenScale>(ui));
                Add<UILabel>(c.ComboText[i].transform);
                c.ScoreText[i] = Add<UILabel>(Add<UILabel>(ui).transform);
                c.TimeUpLabel[i] = With<UILabel>(Add<TweenRotation>(ui));
                // Each player's ReadyPanel holds the ready and go tweens on two children; ready's
                // finish plays go, so the pair runs in turn once ready starts, and RoundTests
                // reads ReadyText's parent to see the panel shown.
                Transform panel = Obj(ui, "ReadyPanel").transform;
                panel.localPosition = new Vector3(200, 0, 0);
                TweenPosition ready = Add<TweenPosition>(panel), goTween = Add<TweenPosition>(panel);
                ready.AddOnFinished(goTween.PlayForward);
                c.ReadyText[i] = ready.gameObject;
                c.GoText[i] = goTween.gameObject;
            }
            Round round = new Round { Controller = c };
            // Only the challenge gets a ScoreSimulation; for the other states Simulation stays
            // null.
            if (state == GameControllerHelper.GameState.ChallengeMode)
            {
                ScoreSimulation s = round.Simulation = go.AddComponent<ScoreSimulation>();
                s.ScoreText = Add<UILabel>(ui);
                s.NetWorkError = Add<TweenScale>(ui).gameObject;
                s.OppName = Add<UILabel>(ui);
                s.SelfName = Add<UILabel>(ui);
                s.OppIcon = Add<UITexture>(ui);
                s.SelfTexture = Add<UITexture>(ui);
            }
            return round;
        }

        /// <summary>
        /// Dismisses the how-to-play panel where the round shows it, then waits out ready and go.
        /// </summary>
        public void Begin()
        {
            GameObject goBtn = null;
            // Stops at whichever comes first: the round already running, or the how-to-play button
            // found. The assignment inside the condition keeps the button for the click below.
            // This wait isn't asserted because the final wait checks the outcome.
            Game.Wait(() => Controller.gameState == MainGameController.GameState.Running || (goBtn = GameObject.Find("HowtoplayPanel/GoBtn")) != null);
            if (goBtn != null)
            {
                goBtn.SendMessage("OnClick");
            }
            Assert.True(Game.Wait(() => Controller.gameState == MainGameController.GameState.Running));
        }

        /// <summary>
        /// Waits for a critter of the type (spawned from that type only, meanwhile) that is up,
        /// hittable for a while and alone under its centre, at a frame where no missed critter is
        /// going down (which would reset the combo in the next frame).
        /// </summary>
        public TargetObject Rise(TargetObject.ObjType type, Func<TargetObject, bool> where = null)
        {
            where = where ?? (o => o.player == 0);
            // By default only player 0's critters count; the caller's prefabs are kept to be
            // restored once one is found.
            GameObject[] prefabs = Controller.Prefab;
            Only(type);
            TargetObject found = null;
            // A critter matches when it has the right type and filter, is hittable, has finished
            // its rise tween, has more than 0.5 s left and has no other collider over its centre,
            // so the touch lands on it alone. Every critter must also be hit or have more than 0.1
            // s left. The wait runs to a limit of 20.
            Assert.True(Game.Wait(() => (found = Controller.targetObj.FirstOrDefault(t => t.type == type && where(t) && t.CanHit && !t.PicTween.enabled && t.Timer > 0.5f
                && Controller.targetObj.All(o => o == t || !o.ThisCollider.OverlapPoint(t.ThisCollider.transform.position)))) != null
                && Controller.targetObj.All(o => o.isHit || o.Timer > 0.1f), 20));
            // Putting the caller's prefabs back keeps an Only set before Rise in force after it.
            Controller.Prefab = prefabs;
            return found;
        }

        /// <summary>
        /// Critters of this type only, from the next spawn on (the fever Boss stays).
        /// </summary>
        public void Only(TargetObject.ObjType type)
        {
            // Slots below 7, every type before the Boss, all take the chosen type's prefab, and
            // later slots keep their own. For bear, each normal slot holds the bear prefab while
            // fever can still spawn its Boss.
            Controller.Prefab = Critters.Select((p, i) => i < 7 ? Critters[(int)type] : p).ToArray();
        }

        public void Hit(TargetObject t)
        {
            // Touches the position of the Pic child, which carries the BoxCollider2D.
            Touch(t.ThisCollider.transform.position, TouchPhase.Began);
        }

        /// <summary>
        /// A touch at a world point of the main camera (at the origin), for one frame.
        /// </summary>
        public void Touch(Vector3 world, TouchPhase phase)
        {
            Camera cam = Camera.main;
            // Maps an orthographic world point to pixels with the camera at the origin: x spans
            // ±size·aspect and y spans ±size. With size 5, aspect 1.6 and a 1600×1000 screen,
            // world (4, 0) gives ((4/8 + 1)/2·1600, (0/5 + 1)/2·1000) = (1200, 500).
            Host.Touch(new Vector2((world.x / (cam.orthographicSize * cam.aspect) + 1) / 2 * Screen.width, (world.y / cam.orthographicSize + 1) / 2 * Screen.height), phase);
            Host.Frame();
        }

        public void Leave()
        {
            FSMBase round = GameController.CurrentUIController;
            // The wait needs a main-menu controller that is not the round's own, so it passes only
            // once the round has really been left.
            Controller.returnToMenu(null);
            Assert.True(Game.Wait(() => GameController.CurrentUIController is MainUIController && GameController.CurrentUIController != round));
        }

        private static GameObject Obj(Transform parent, string name = "")
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            return go;
        }

        private static T Add<T>(Transform parent, string name = "") where T : Component
        {
            return With<T>(Obj(parent, name).transform);
        }

        private static T With<T>(Component on) where T : Component
        {
            T c = on.gameObject.AddComponent<T>();
            // Tweens are made stopped and with a 0.3 s duration, so nothing moves until the code
            // under test plays them and every played tween ends quickly.
            if (c is UITweener tween)
            {
                tween.enabled = false;
                tween.duration = 0.3f;
            }
            return c;
        }

        private static GameObject Asset(GameObject go)
        {
            // Each asset is also loadable under Round/ and its name; Enter adds the game's own
            // panel paths.
            Host.AddResource("Round/" + go.name, go);
            return go;
        }

        private static GameObject Critter(TargetObject.ObjType type)
        {
            TargetObject t = Add<TargetObject>(null, type.ToString());
            t.type = type;
            t.PicTween = Add<TweenPosition>(t.transform, "Pic");
            t.Pic = t.PicTween.transform;
            // A 100×100-pixel rect at 100 pixels per unit makes a one-unit sprite with its pivot
            // at the lower-left corner; the BoxCollider2D added next takes its size from it.
            With<SpriteRenderer>(t.Pic).sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 100, 100), Vector2.zero, 100, 0, SpriteMeshType.FullRect);
            With<BoxCollider2D>(t.Pic);
            t.Bomb = Add<TweenPosition>(t.Pic, "Bomb");
            t.TimerPic = Add<TweenPosition>(t.transform);
            With<SpriteRenderer>(t.TimerPic);
            t.MudFront = Add<SpriteRenderer>(t.transform);
            t.MudBack = Add<SpriteRenderer>(t.transform);
            t.NormalFace = Obj(t.Pic);
            t.Hittedface = Obj(t.Pic);
            Add<SpriteRenderer>(t.transform, "Mask");
            Obj(t.transform, "ParticleEffect").SetActive(false);
            return Asset(t.gameObject);
        }

        private static GameObject HowTo()
        {
            TweenScale panel = Add<TweenScale>(null, "HowtoplayPanel");
            With<SelfDestroy>(panel);
            Add<UIEventListener>(panel.transform, "GoBtn");
            return Asset(panel.gameObject);
        }

        private static GameObject ChallengePanel()
        {
            challengeResult r = Add<challengeResult>(null, "CHALLENGEPANEL");
            r.RivalScore = Add<UILabel>(r.transform);
            r.PlayerScore = Add<UILabel>(r.transform);
            r.ResultLabel = Add<UILabel>(r.transform);
            return Asset(r.gameObject);
        }

        /// <summary>
        /// The result panels hold only what UpdateResult reads; their Start (the buttons) is off.
        /// </summary>
        private static GameObject SinglePanel()
        {
            SinglePlayerResult r = Add<SinglePlayerResult>(null, "SinglePlayerResultPanel");
            r.enabled = false;
            r.CurrentScore = Add<UILabel>(r.transform).transform;
            // History and total share one label, since a round reads neither apart.
            r.ScoreHistory = r.TotalScore = Add<UILabel>(r.transform).transform;
            return Asset(r.gameObject);
        }

        private static GameObject TwoPanel()
        {
            TwoPlayerResult r = Add<TwoPlayerResult>(null, "TwoPlayerResultPanel");
            r.enabled = false;
            r.P1Score = Add<UILabel>(r.transform).transform;
            r.P2Score = Add<UILabel>(r.transform).transform;
            // All six win, lose and draw marks are one label here, so a round can't tell them
            // apart; ScreenTests checks them on separate labels.
            r.P1Win = r.P1Lose = r.P1Draw = r.P2Win = r.P2Lose = r.P2Draw = Add<UILabel>(r.transform).transform;
            return Asset(r.gameObject);
        }
    }
}
