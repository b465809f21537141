/*
 * GameScene builds the objects that the game scripts' fields refer to and attaches the scripts
 * through Engine.Add, so each script's Awake runs with its fields already set. GameTests play
 * through the game, check Tracking's counters and check the Score table stored in PlayerPrefs.
 * WindowTests check that the window rectangle persisted in PlayerPrefs is restored, and check
 * maximize, restore and minimize. Every scene starts from Engine.Reset, so earlier tests leave no
 * objects, prefs or flags behind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace EngineScripts.Tests
{
    /// <summary>
    /// The assembly game of 011: its scene, as the scripts' fields expect it.
    /// </summary>
    class GameScene
    {
        public Camera Camera;
        public cytaLix.UI UI;
        public Component Tracking, Score;
        public GameObject BlurPanel, ChoosePartsPanel, StartPanel, InGamePanel, EnterNamePanel, ResultsPanel, RemoveButton;
        public Text PlayerName, Clicks, Travel, Time;
        public Slider Progress;
        public RectTransform Content;

        public GameScene()
        {
            // Resets first, so objects and PlayerPrefs from an earlier test don't leak into this
            // one.
            Engine.Reset();
            Camera = Engine.MainCamera();
            Engine.UI<EventSystem>("EventSystem");
            // Engine.Add sends Awake and OnEnable at once, so NavLib and MainThread are ready
            // before UI is added below.
            Engine.Add<cytaLix.NL.NavLib>(new GameObject("NavLib"));
            Engine.Add<cytaLix.NL.MainThread>(new GameObject("MainThread"));

            var prefab = new GameObject("GamePlay");
            // The test finds the parts later through the "Model" tag.
            var model = new GameObject("Model") { tag = "Model" };
            model.transform.SetParent(prefab.transform);
            Engine.Cube("Part1", new Vector3(-1, 0, 0), model.transform);
            Engine.Cube("Part2", new Vector3(1, 0, 0), model.transform);
            prefab.RemoveFromScene();

            BlurPanel = new GameObject("Blur"); ChoosePartsPanel = new GameObject("ChooseParts"); StartPanel = new GameObject("Start");
            InGamePanel = new GameObject("InGame"); EnterNamePanel = new GameObject("EnterName"); ResultsPanel = new GameObject("Results");
            // PlayerName is parented to the input field, so the test can reach the InputField
            // through transform.parent.
            var input = Engine.UI<InputField>("NameInput");
            PlayerName = Engine.UI<Text>("PlayerName");
            PlayerName.transform.SetParent(input.transform);
            // The names must match cytaLix.UI's field names exactly; a misspelling throws
            // MissingFieldException from Engine.Set.
            UI = Engine.Add<cytaLix.UI>(new GameObject("UI"), "blurPanel", BlurPanel, "choosePartsPanel", ChoosePartsPanel, "startPanel", StartPanel,
                "inGamePanel", InGamePanel, "enterNamePanel", EnterNamePanel, "playerName", PlayerName, "resultsPanel", ResultsPanel, "gamePlayPrefab", prefab);

            Progress = Engine.UI<Slider>("Progress"); Clicks = Engine.UI<Text>("Clicks"); Travel = Engine.UI<Text>("Travel"); Time = Engine.UI<Text>("Time");
            // Tracking and Score are looked up by name through Engine.Script, which throws if
            // either type is missing.
            Tracking = Engine.Add(new GameObject("Tracking"), Engine.Script("cytaLix.Tracking"), "progressBar", Progress, "clicksLabel", Clicks, "travelLabel", Travel, "timeLabel", Time);

            Content = new GameObject("Content").AddComponent<RectTransform>();
            RemoveButton = new GameObject("Remove");
            // The remove button gets a Button and an Image, so the tests can check its
            // interactable and enabled states.
            RemoveButton.AddComponent<RectTransform>(); RemoveButton.AddComponent<Button>(); RemoveButton.AddComponent<Image>();
            Score = Engine.Add(new GameObject("Score"), Engine.Script("cytaLix.Score"), "content", Content, "font", new Font(), "removeButton", RemoveButton);
        }

        /// <summary>
        /// Row names in Content child order, which the sort tests treat as the display order.
        /// </summary>
        public string[] Rows { get { return Enumerable.Range(0, Content.childCount).Select(i => Content.GetChild(i).name).ToArray(); } }

        /// <summary>
        /// Each cell of a row is a Text child of that row's transform.
        /// </summary>
        public string[] Cells(int row)
        {
            var t = Content.GetChild(row);
            return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponent<Text>().text).ToArray();
        }
    }

    public class GameTests
    {
        [Fact]
        public void GameRunsFromChoosingPartsThroughMountingToTheScoreTable()
        {
            var scene = new GameScene();
            Engine.Frame();
            Assert.True(scene.ChoosePartsPanel.activeSelf);
            Assert.True(cytaLix.NL.NavLib.IsInitialized);

            // Choosing 2 parts matches the two cubes in the prefab.
            scene.UI.ChooseParts(2);
            Assert.True(scene.StartPanel.activeSelf);
            scene.UI.StartGame();
            Assert.True(scene.InGamePanel.activeSelf);
            Assert.False(scene.BlurPanel.activeSelf);
            Engine.Frame();

            var parts = GameObject.FindGameObjectWithTag("Model").GetComponentsInChildren<MeshRenderer>();
            // The same part is clicked twice: both clicks are counted, but the part is mounted
            // only once.
            Engine.Click(scene.Camera.WorldToScreenPoint(parts[0].transform.position));
            Engine.Click(scene.Camera.WorldToScreenPoint(parts[0].transform.position));
            // One of two parts is mounted, so progress is 1/2 = 0.5.
            Assert.Equal(0.5f, scene.Progress.value);
            Assert.False(scene.EnterNamePanel.activeSelf);

            Engine.Click(scene.Camera.WorldToScreenPoint(parts[1].transform.position));
            Assert.Equal(1f, scene.Progress.value);
            Assert.True(scene.EnterNamePanel.activeSelf);
            Assert.False(scene.InGamePanel.activeSelf);
            Assert.True(scene.PlayerName.transform.parent.GetComponent<InputField>().isFocused);

            // With an empty name, EnterName does not move on to the results.
            scene.UI.EnterName();
            Assert.False(scene.ResultsPanel.activeSelf);
            scene.PlayerName.text = "eve";
            scene.UI.EnterName();
            Assert.True(scene.ResultsPanel.activeSelf);
            // The record starts with the name and 3 clicks (two on part 1, one on part 2) and ends
            // with 2 parts.
            Assert.StartsWith("eve,3,", PlayerPrefs.GetString("ScoreValues"));
            Assert.EndsWith(",2;", PlayerPrefs.GetString("ScoreValues"));
            Assert.Equal(new[] { "eve" }, scene.Rows);

            scene.UI.Restart();
            Assert.False(cytaLix.NL.NLSettings.IsActive);
            Assert.True(scene.ChoosePartsPanel.activeSelf);
            // After a restart the scene holds exactly one Model.
            Assert.Single(Object.FindObjectsOfType<cytaLix.NL.Model>());
        }

        [Fact]
        public void TrackingCountsLeftAndMiddleClicksViewportDistanceAndTime()
        {
            var scene = new GameScene();
            // The pointer starts at the origin when tracking begins, and the clicks below happen
            // one screen width to the right.
            Input.mousePosition = Vector3.zero;
            Engine.Send(scene.Tracking, "StartTracking");
            Input.mousePosition = new Vector3(Screen.width, 0, 0);
            // 75 seconds are shown as "01:15".
            UnityEngine.Time.timeSinceLevelLoad += 75;
            Engine.Click(Input.mousePosition, 0);
            // Button 1 (right) is not counted, so buttons 0 and 2 give "2" clicks.
            Engine.Click(Input.mousePosition, 1);
            Engine.Click(Input.mousePosition, 2);
            Assert.Equal("2", scene.Clicks.text);
            Assert.Equal("10.00", scene.Travel.text);
            Assert.Equal("01:15", scene.Time.text);

            Engine.Send(scene.Tracking, "StopTracking");
            // StopTracking fills the bar and stores clics, distance and time in PlayerPrefs.
            Assert.Equal(1f, scene.Progress.value);
            Assert.Equal(2, PlayerPrefs.GetInt("clics"));
            Assert.Equal(10f, PlayerPrefs.GetFloat("distance"), 3);
            Assert.Equal(75f, PlayerPrefs.GetFloat("time"), 0);
        }

        [Fact]
        public void HighScoresLoadSortByEachColumnRemoveAndWipe()
        {
            var scene = new GameScene();
            // "short,1;" has too few fields and does not appear in the rows; the other records
            // hold name, clicks, time, travel and parts.
            PlayerPrefs.SetString("ScoreValues", "bob,3,65.5,12,2;amy,5,30,20,4;short,1;cid,1,90,7,3;");
            Engine.Send(scene.Score, "LoadScores");
            Engine.Send(scene.Score, "ShowResults");
            Assert.Equal(new[] { "bob", "amy", "cid" }, scene.Rows);
            // A time of 65.5 s is shown as "01:05".
            Assert.Equal(new[] { "bob", "3", "01:05", "12", "2" }, scene.Cells(0));
            // Three rows make the content 108 high.
            Assert.Equal(new Vector2(0, 108), scene.Content.sizeDelta);

            // Each array names the column to sort by and then the expected row order. For example,
            // Clicks gives cid (1), bob (3), amy (5), and Parts gives bob (2), cid (3), amy (4).
            foreach (var sort in new[] { new[] { "Name", "amy", "bob", "cid" }, new[] { "Clicks", "cid", "bob", "amy" }, new[] { "Time", "amy", "bob", "cid" },
                                         new[] { "Travel", "cid", "bob", "amy" }, new[] { "Parts", "bob", "cid", "amy" } })
            {
                Engine.Send(scene.Score, "SortBy", sort[0]);
                Assert.Equal(sort.Skip(1), scene.Rows);
            }
            // Sorting by the same column a second time reverses it to amy (4), cid (3), bob (2).
            Engine.Send(scene.Score, "SortBy", "Parts");
            Assert.Equal(new[] { "amy", "cid", "bob" }, scene.Rows);

            // Row 1 is cid. Hovering over it enables the remove button, and RemoveItem then
            // deletes that row.
            var row = scene.Content.GetChild(1).GetComponent<cytaLix.ResultItem>();
            row.OnPointerEnter(null);
            Assert.True(scene.RemoveButton.GetComponent<Button>().interactable);
            Engine.Send(scene.Score, "RemoveItem");
            Assert.Equal(new[] { "amy", "bob" }, scene.Rows);
            // The saved string is rewritten in display order without cid.
            Assert.Equal("amy,5,30,20,4;bob,3,65.5,12,2;", PlayerPrefs.GetString("ScoreValues"));
            Assert.False(scene.RemoveButton.GetComponent<Image>().enabled);

            // wiped while the pointer is on a row, which holds the remove button
            scene.Content.GetChild(0).GetComponent<cytaLix.ResultItem>().OnPointerEnter(null);
            // LeftAlt held together with D pressed in the same frame wipes every score.
            Input.HeldKeys.Add(KeyCode.LeftAlt);
            Input.KeysDown.Add(KeyCode.D);
            Engine.Frame();
            Assert.Empty(scene.Rows);
            Assert.Equal("", PlayerPrefs.GetString("ScoreValues"));
            // Unity's bool conversion shows the remove button was not destroyed along with the row
            // that held it.
            Assert.True(scene.RemoveButton);
        }

        [Fact]
        public void APlayerNameWithACommaIsSavedSoTheScoresLoadAgain()
        {
            var scene = new GameScene();
            PlayerPrefs.SetString("ScoreValues", "bob,3,65.5,12,2;");
            Engine.Send(scene.Score, "LoadScores");
            // A comma is the field separator, so it is replaced by a space; "ann, jr" becomes "ann
            // jr" and the record still splits into five fields.
            PlayerPrefs.SetString("PlayerName", "ann, jr");
            Engine.Send(scene.Score, "InsertCurScore");
            Engine.Send(scene.Score, "SaveScores");
            Engine.Send(scene.Score, "LoadScores");
            Engine.Send(scene.Score, "ShowResults");
            Assert.Equal(new[] { "bob", "ann  jr" }, scene.Rows);
        }
    }

    public class WindowTests
    {
        static cytaLix.Window NewWindow()
        {
            Engine.MainCamera();
            // One frame is run after adding the window, so its Start places the window before the
            // test reads it.
            var window = Engine.Add<cytaLix.Window>(new GameObject("Window"), "borders", new GameObject("Borders"));
            Engine.Frame();
            return window;
        }

        [Fact]
        public void WindowComesBackWhereItWasClosedAndCentresWhenThatIsOffScreen()
        {
            Engine.Reset();
            PlayerPrefs.SetInt("WindowPositionX", 200);
            PlayerPrefs.SetInt("WindowPositionY", 150);
            PlayerPrefs.SetInt("WindowWidth", 640);
            PlayerPrefs.SetInt("WindowHeight", 480);
            // With a 30-pixel top panel, the camera rectangle is (1, 1, 640-2, 480-30-2) = (1, 1,
            // 638, 448).
            cytaLix.Window.TopPanelHeight = 30;
            NewWindow();
            var r = Native.Window();
            // The saved position plus the saved size gives 200+640 = 840 and 150+480 = 630.
            Assert.Equal(new[] { 200, 150, 840, 630 }, new[] { r.left, r.top, r.right, r.bottom });
            Assert.Equal(new Rect(1, 1, 638, 448), Camera.main.pixelRect);

            // Moving the cursor by (100, 100) between StartMovingWindow and MoveWindow moves the
            // window from (200, 150) to (300, 250).
            Native.SetCursorPos(210, 160);
            cytaLix.Window.StartMovingWindow();
            Native.SetCursorPos(310, 260);
            cytaLix.Window.MoveWindow();
            bool quit = false;
            System.Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            // Closing raises Application.quitting and stores the current position and size.
            Object.FindObjectOfType<cytaLix.Window>().ButtonCloseClick();
            Application.quitting -= onQuit;
            Assert.True(quit);
            Assert.Equal(300, PlayerPrefs.GetInt("WindowPositionX"));
            Assert.Equal(250, PlayerPrefs.GetInt("WindowPositionY"));
            Assert.Equal(640, PlayerPrefs.GetInt("WindowWidth"));

            // An X of 5000 is off screen, so the window is centred in the 1920×1040 work area:
            // (1920-640)/2 = 640 and (1040-480)/2 = 280.
            PlayerPrefs.SetInt("WindowPositionX", 5000);
            NewWindow();
            r = Native.Window();
            Assert.Equal(new[] { 640, 280, 1280, 760 }, new[] { r.left, r.top, r.right, r.bottom });
            // TopPanelHeight is static and Engine.Reset does not clear it, so it is put back by
            // hand.
            cytaLix.Window.TopPanelHeight = 0;
        }

        [Fact]
        public void MaximizeFillsTheWorkAreaAndRestoreGoesBackOnlyWhileTheWindowIsActive()
        {
            Engine.Reset();
            PlayerPrefs.SetInt("WindowPositionX", 100);
            PlayerPrefs.SetInt("WindowPositionY", 100);
            PlayerPrefs.SetInt("WindowWidth", 800);
            PlayerPrefs.SetInt("WindowHeight", 600);
            var window = NewWindow();
            // While the application has no focus, the maximize click changes nothing.
            Engine.Send(window, "OnApplicationFocus", false);
            window.ButtonMaximizeOrRestoreClick();
            Assert.False(cytaLix.Window.IsFullscreen);

            Engine.Send(window, "OnApplicationFocus", true);
            window.ButtonMaximizeOrRestoreClick();
            var r = Native.Window();
            Assert.True(cytaLix.Window.IsFullscreen);
            Assert.Equal(new[] { 0, 0, 1920, 1040 }, new[] { r.left, r.top, r.right, r.bottom });

            window.ButtonMaximizeOrRestoreClick();
            r = Native.Window();
            Assert.False(cytaLix.Window.IsFullscreen);
            // Restoring returns the window to the saved rectangle: 100+800 = 900 and 100+600 =
            // 700.
            Assert.Equal(new[] { 100, 100, 900, 700 }, new[] { r.left, r.top, r.right, r.bottom });

            window.ButtonMinimizeClick();
            Assert.True(Native.IsIconic(cytaLix.Window.Handle));
        }
    }
}
