/*
 * Tests Form1 through a Trainer. Each test clicks controls, switches tabs and writes device lines,
 * then checks private fields, the static Magellan.mathFrame, the recorded dialog names and the
 * Progress registry values. mathFrame and the registry key are shared between trainers, and the
 * assembly-wide setting turns off parallel test runs.
 */
using System.Drawing;
using System.Windows.Forms;
using _obviRo;
using AxWMPLib;
using Xunit;

public class TrainerTests
{
	[Fact]
	public void LessonsStepWithBackAndNextShowingModelMeterAnimationAndSound()
	{
		using (var t = new Trainer())
		{
			var tabs = t.Get<TabControl>("tabControl1");
			var player = t.Get<AxWindowsMediaPlayer>("axWindowsMediaPlayer1");
			Assert.False(t.Get<Panel>("panelModel").Visible);
			t.Click("menuItemMotionBar");
			t.Click("buttonNext");
			Assert.Equal(1, tabs.SelectedIndex);
			Assert.True(t.Get<Panel>("panelModel").Visible);
			Assert.True(t.Get<Panel>("panelFeedbackMeter").Visible);
			Assert.Equal(@"Media\PanUD.wav", player.URL);
			Assert.Equal("Playing", player.status);
			Assert.Equal(tabs.SelectedTab.ToolTipText, t.Get<StatusBar>("statusBar1").Text);
			Assert.True(System.Drawing.ImageAnimator.CanAnimate(t.Get<PictureBox>("pictureBox1").Image));
			// Starting at index 1, TabCount - 2 clicks reach the last tab; with 9 tabs, 7 clicks
			// go from 1 to 8.
			for (int i = 2; i < tabs.TabCount; i++)
				t.Click("buttonNext");
			Assert.Equal(tabs.TabCount - 1, tabs.SelectedIndex);
			Assert.False(t.Get<Button>("buttonNext").Enabled);
			Assert.False(t.Get<Panel>("panelModel").Visible);
			t.Click("buttonBack");
			Assert.Equal(tabs.TabCount - 2, tabs.SelectedIndex);
			Assert.Equal(@"Media\AllActive.wav", player.URL);
		}
	}

	[Fact]
	public void ModelMovesWithDeviceMotionOnTheTaughtAxis()
	{
		using (var t = new Trainer())
		{
			t.Tab(1);
			// The X value of 300 is expected to have no effect on this lesson: two Y motions leave
			// 0.4 at index 13 and 0 at index 12.
			t.Device(500, "motion 300 1000 0 0 0 0", "motion 300 1000 0 0 0 0");
			Assert.Equal(0.4, Magellan.mathFrame[13], 3);
			Assert.Equal(0, Magellan.mathFrame[12]);
			Assert.True(t.Get<bool[]>("tabPageWasVisited")[1]);
			t.Tab(4);
			// A B value of 1000 turns the model by 0.2 radians, so index 0 holds its cosine. The
			// translation from tab 1 is expected to be gone.
			t.Device(500, "motion 0 0 0 0 1000 0");
			Assert.Equal(System.Math.Cos(0.2), Magellan.mathFrame[0], 6);
			Assert.Equal(0, Magellan.mathFrame[13]);
		}
	}

	[Fact]
	public void MeterDrawsTheTaughtAxisInGreenAndHidesRestingNoise()
	{
		using (var t = new Trainer())
		{
			t.Click("menuItemMotionBar");
			t.Tab(2);
			t.Device(600, "motion 600 50 0 0 0 0", "motion 600 50 0 0 0 0", "motion 600 50 0 0 0 0", "motion 600 50 0 0 0 0", "motion 600 50 0 0 0 0", "motion 600 50 0 0 0 0");
			var bmp = t.Get<Bitmap>("offScreenBmp");
			// The bitmap is treated as six columns; the sampled pixels sit in the middle of the
			// first and second columns, on one row just off the vertical centre.
			int column = bmp.Width / 6, above = bmp.Height / 2 + 8 - 4;
			Color active = bmp.GetPixel(column + column / 2, above), idle = bmp.GetPixel(column / 2, above);
			Assert.True(active.G > active.R && active.G > active.B, active.ToString());
			Assert.Equal(Color.DarkGray.ToArgb(), idle.ToArgb());
			t.Device(300, "zero");
			Assert.Equal(Color.DarkGray.ToArgb(), bmp.GetPixel(column + column / 2, above).ToArgb());
		}
	}

	[Fact]
	public void SustainedWrongAxisShowsTheHintUnlessHintsAreOff()
	{
		// Large motion on every axis except the second, which is the axis the single correct line
		// below moves.
		string[] wrong = { "motion 1500 0 1500 1500 1500 1500", "motion 1500 0 1500 1500 1500 1500", "motion 1500 0 1500 1500 1500 1500" };
		using (var t = new Trainer())
		{
			t.Tab(1);
			t.Device(400, wrong);
			// The test expects no dialog after two wrong bursts split by this correct motion, and
			// one BadMotionForm once the wrong motion goes on for a further 600 ms.
			t.Device(400, "motion 0 500 0 0 0 0");
			t.Device(400, wrong);
			Assert.Empty(t.Dialogs);
			t.Device(600, wrong);
			Assert.Equal(new[] { "BadMotionForm" }, t.Dialogs);
			t.Click("menuItemMotionHints");
			// With hints switched off through the menu item, 1200 ms more of wrong motion opens no
			// second dialog.
			t.Device(600, wrong);
			t.Device(600, wrong);
			Assert.Single(t.Dialogs);
		}
		// A trainer for the NewModel device type shows no hint even after 1600 ms of wrong motion.
		using (var t = new Trainer(deviceType: "NewModel"))
		{
			t.Tab(1);
			t.Device(800, wrong);
			t.Device(800, wrong);
			Assert.Empty(t.Dialogs);
		}
	}

	[Fact]
	public void EachLessonRepeatsItsAudioAndOpensItsDetails()
	{
		string[] lessons = { "PanUD", "PanLR", "Zoom", "RotY", "RotX", "RotZ", "AllActive", "Finish" };
		// The detail form names match the lesson names, except AllActive, whose form is
		// AllDetailsForm.
		string[] details = { "PanUD", "PanLR", "Zoom", "RotY", "RotX", "RotZ", "All", "Finish" };
		using (var t = new Trainer())
		{
			var player = t.Get<AxWindowsMediaPlayer>("axWindowsMediaPlayer1");
			for (int i = 0; i < lessons.Length; i++)
			{
				t.Tab(i + 1);
				// Only the first seven lessons are checked for a Repeat button; Finish only opens
				// its details.
				if (i < 7)
				{
					player.Ctlcontrols.stop();
					// Stopping the audio and moving it to 3 seconds lets the later check for
					// position 0 show that Repeat restarts it from the beginning.
					player.Ctlcontrols.currentPosition = 3;
					t.Click("button" + lessons[i] + "Repeat");
					Assert.Equal("Playing", player.status);
					Assert.Equal(0, player.Ctlcontrols.currentPosition);
				}
				t.Click("button" + lessons[i] + "Detail");
				// Each lesson opens exactly one dialog, so the i-th recorded name belongs to
				// lesson i.
				Assert.Equal(details[i] + "DetailsForm", t.Dialogs[i]);
			}
		}
	}

	[Fact]
	public void GameRunsThreeTimedStagesToTheGhostTargetsAndStops()
	{
		using (var t = new Trainer())
		{
			t.Tab(7);
			t.Click("buttonPlayGame");
			Assert.Equal(1, t.Get<int>("gameStage"));
			Assert.NotEqual(0u, t.Get<uint>("oglDrawFlag") & (uint)OpenGL.WGL.DrawFlags.drawGhost);
			Assert.True(t.Get<PictureBox>("pictureBoxGameGo").Visible);
			// Ten X motions over 3 s finish stage one, and the translation at index 12 is back at
			// 0 when stage two starts.
			t.Device(3000, "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0", "motion 1000 0 0 0 0 0");
			Assert.Equal(2, t.Get<int>("gameStage"));
			Assert.Equal(0, Magellan.mathFrame[12]);
			t.Device(3000, "motion 0 1000 0 0 0 0", "motion 0 1000 0 0 0 0", "motion 0 1000 0 0 0 0", "motion 0 1000 0 0 0 0", "motion 0 1000 0 0 0 0", "motion 0 1000 0 0 0 0", "motion 0 1000 0 0 0 0");
			Assert.Equal(3, t.Get<int>("gameStage"));
			t.Device(3000, "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0", "motion 0 0 -1000 0 0 0");
			// The list is the start dialog, one done dialog for each of the first two stages, and
			// the game-over dialog after stage three.
			Assert.Equal(new[] { "GameStartForm", "gameStageDoneForm", "gameStageDoneForm", "gameOverForm" }, t.Dialogs);
			Assert.Equal(0, t.Get<int>("gameStage"));
			Assert.Equal(0u, t.Get<uint>("oglDrawFlag") & (uint)OpenGL.WGL.DrawFlags.drawGhost);
			Assert.True(t.Get<System.TimeSpan>("gameTotalTime").TotalSeconds > 0);
			t.Click("buttonPlayGame");
			t.Click("buttonGameStop");
			Assert.Equal(0, t.Get<int>("gameStage"));
			Assert.False(t.Get<PictureBox>("pictureBoxGameGo").Visible);
			Assert.Equal(0u, t.Get<uint>("oglDrawFlag") & (uint)OpenGL.WGL.DrawFlags.drawGhost);
		}
	}

	[Fact]
	public void MenusResetAboutMotionBarHintsRecordGameModeSpeedModelAndExit()
	{
		using (var t = new Trainer())
		{
			uint record = (uint)OpenGL.WGL.DrawFlags.recordGame;
			t.Tab(1);
			t.Device(400, "motion 0 1000 0 0 0 0");
			t.Click("menuItemReset");
			Assert.Equal(0, Magellan.mathFrame[13]);
			t.Click("menuItemAbout");
			t.Click("menuItemSpeedControl");
			Assert.Equal(new[] { "AboutDialogForm", "SpeedControlForm" }, t.Dialogs);
			t.Click("menuItemMotionBar");
			// The motion bar takes 84 pixels from the model panel: its height is 385 with the
			// meter shown and 469 without it.
			Assert.Equal(385, t.Get<Panel>("panelModel").Height);
			Assert.True(t.Get<Panel>("panelFeedbackMeter").Visible);
			t.Click("menuItemMotionBar");
			Assert.Equal(469, t.Get<Panel>("panelModel").Height);
			Assert.False(t.Get<Panel>("panelFeedbackMeter").Visible);
			t.Click("menuItemMotionHints");
			Assert.False(t.Get<MenuItem>("menuItemMotionHints").Checked);
			t.Click("menuItemGameMode");
			Assert.False(t.Get<Button>("buttonPlayGame").Visible);
			t.Click("menuItemRecord");
			Assert.Equal(record, t.Get<uint>("oglDrawFlag") & record);
			t.Click("menuItemCube");
			// Choosing the cube sets the draw flags to exactly 1, dropping the record flag and
			// unchecking its menu item; the teapot clears the flags to 0.
			Assert.Equal(1u, t.Get<uint>("oglDrawFlag"));
			Assert.False(t.Get<MenuItem>("menuItemRecord").Checked);
			t.Click("menuItemRecord");
			t.Click("menuItemTeapot");
			Assert.Equal(0u, t.Get<uint>("oglDrawFlag"));
			t.Answers["Form3Dx5"] = t.Answers["Form3Dx5a"] = DialogResult.Yes;
			t.Click("menuItemExit");
			// The first two names are the About and Speed Control dialogs, so the exit dialogs
			// follow at index 2.
			Assert.Equal(new[] { "Form3Dx5", "Form3Dx5a" }, t.Dialogs.GetRange(2, 2));
			Assert.True(t.Form.IsDisposed);
		}
	}

	/// <summary>
	/// Visits tabs 1 to 7 with one motion on each; after this, the tests expect closing to treat
	/// the training as complete.
	/// </summary>
	static void VisitEveryLesson(Trainer t)
	{
		for (int i = 1; i < 8; i++)
		{
			t.Tab(i);
			t.Device(300, "motion 0 500 0 0 0 0");
		}
	}

	static void Close(Trainer t)
	{
		t.Form.Close();
		// Pumping lets the timer answer the dialogs that the close opens before the test checks
		// them.
		Trainer.Pump(300);
	}

	[Fact]
	public void EvaluationAsksForEveryLessonAndKeepsTheUsersProgress()
	{
		// A machine Progress of "-1" starts an evaluation, which opens EvalStart at once.
		using (var t = new Trainer(machineProgress: "-1"))
		{
			Assert.Equal(new[] { "EvalStart" }, t.Dialogs);
			// Answering Yes to EvalEnd keeps the form open and copies "-1" into the user's
			// Progress.
			t.Answers["EvalEnd"] = DialogResult.Yes;
			Close(t);
			Assert.Equal("EvalEnd", t.Dialogs[1]);
			Assert.False(t.Form.IsDisposed);
			Assert.Equal("-1", t.Progress(Microsoft.Win32.Registry.CurrentUser));
			VisitEveryLesson(t);
			// Once every lesson has been visited, EvalComplete appears; answering No closes the
			// form and sets the user's Progress to "1".
			t.Answers["EvalComplete"] = DialogResult.No;
			Close(t);
			Assert.Equal(new[] { "EvalStart", "EvalEnd", "EvalComplete" }, t.Dialogs);
			Assert.True(t.Form.IsDisposed);
			Assert.Equal("1", t.Progress(Microsoft.Win32.Registry.CurrentUser));
		}
		// A user who completed the full training gets the full flow, and closing asks nothing.
		using (var t = new Trainer(machineProgress: "-1", userProgress: "1"))
		{
			Close(t);
			Assert.Empty(t.Dialogs);
			Assert.True(t.Form.IsDisposed);
		}
	}

	[Fact]
	public void CompletionAsksBeforeLeavingUnfinishedLessonsAndCongratulatesOnce()
	{
		// With show3Dx4, Form3Dx4 opens at start. Closing before every lesson is visited asks
		// Form3Dx5 and, on Yes, Form3Dx5a; a No to either keeps the form open.
		using (var t = new Trainer(show3Dx4: true))
		{
			Assert.Equal(new[] { "Form3Dx4" }, t.Dialogs);
			t.Answers["Form3Dx5"] = DialogResult.No;
			Close(t);
			t.Answers["Form3Dx5"] = DialogResult.Yes;
			t.Answers["Form3Dx5a"] = DialogResult.No;
			Close(t);
			Assert.Equal(new[] { "Form3Dx4", "Form3Dx5", "Form3Dx5", "Form3Dx5a" }, t.Dialogs);
			Assert.False(t.Form.IsDisposed);
			Assert.Null(t.Progress(Microsoft.Win32.Registry.CurrentUser));
			VisitEveryLesson(t);
			// After all lessons, closing asks Form3Dx6. Its No keeps the form open but records
			// Progress "1", and the next close asks nothing.
			t.Answers["Form3Dx6"] = DialogResult.No;
			Close(t);
			Assert.Equal("Form3Dx6", t.Dialogs[4]);
			Assert.False(t.Form.IsDisposed);
			Assert.Equal("1", t.Progress(Microsoft.Win32.Registry.CurrentUser));
			Close(t);
			Assert.Equal(5, t.Dialogs.Count);
			Assert.True(t.Form.IsDisposed);
		}
	}
}
