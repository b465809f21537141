/*
 * A step-by-step trainer form that teaches one motion axis per tab and renders a 3D model in an
 * OpenGL panel driven by device messages from the Magellan class. The constructor reads a locale
 * and a progress value from the registry to choose the UI culture and an evaluation mode.
 * Form1_Load then opens the device, the OpenGL context and the per-device GIF images. WndProc
 * turns each device message into a transform update and redraw, a motion-bar refresh, or a
 * bad-motion dialog, while a tab change resets the view, the allowed motion, the animation and the
 * audio. On the all-axes tab a game advances through stages whenever the draw call reports a hit,
 * and closing the form records progress and may cancel the close through follow-up dialogs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

using _obviRo;
using OpenGL;

namespace _3DDemo
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		public Form1( bool Show3Dx4 )
		{
			// Both registry roots stay open across the two try blocks below and are closed only
			// after both have run.
			Microsoft.Win32.RegistryKey HKLM = Microsoft.Win32.Registry.LocalMachine;
			Microsoft.Win32.RegistryKey HKCU = Microsoft.Win32.Registry.CurrentUser;

			string strLocale = "";
			string strTrainerProgress = "";
			Microsoft.Win32.RegistryKey trainerKey;

			this.Show3Dx4 = Show3Dx4;

			try
			{
				// The UI culture is first set to the current culture, so it keeps that value if
				// the registry read below fails.
				System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;

				// A missing key or value makes OpenSubKey or GetValue return null, and the
				// dereference throws; the empty catch swallows this and keeps the culture set
				// above.
				trainerKey = HKLM.OpenSubKey( TRAINER_REGKEY );
				strLocale = trainerKey.GetValue( "CurrentLocale" ).ToString();
				trainerKey.Close();

				// An empty locale leaves the culture unchanged, and an invalid culture name throws
				// and is swallowed.
				if( strLocale.Length > 0 )
				{
					System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(strLocale);
				}
			}
			catch
			{}
		
			try
			{
				// The flag starts false, so any failure in this block before it is set leaves the
				// full mode.
				isEvalVersion = false;

				trainerKey = HKLM.OpenSubKey( TRAINER_REGKEY );
				strTrainerProgress = trainerKey.GetValue( TRAINER_PROGRESS_REGKEY ).ToString();
				trainerKey.Close();

				// Evaluation mode applies only when the machine-wide value parses to a negative
				// number: "-1" turns it on, while "0" or "" does not. A non-numeric value throws
				// FormatException, which is swallowed.
				if( strTrainerProgress.Length > 0 && Int32.Parse(strTrainerProgress) < 0 )
				{
					isEvalVersion = true;

					// The per-user value written by Form1_Closing can end evaluation mode. If this
					// read throws, isEvalVersion stays true.
					trainerKey = HKCU.OpenSubKey( TRAINER_REGKEY );
					strTrainerProgress = trainerKey.GetValue( TRAINER_PROGRESS_REGKEY ).ToString();
					trainerKey.Close();

					if( strTrainerProgress.Length > 0 && Int32.Parse(strTrainerProgress) > 0 )
					{ 
						isEvalVersion = false; // User has completed 'Full Version' training
					}
				}
			}
			catch
			{}

			HKCU.Close();
			HKLM.Close();

			InitializeComponent();

			// One counter per motion component, indexed Y, X, Z, B, A, C as in validMotion.
			badMotionCounts = new int[6];

			tabPageWasVisited = new bool[tabControl1.TabCount];

			// A zero rendering context means no OpenGL context exists yet; panelModel_Paint and
			// WndProc skip drawing while m_uint_RC is 0.
			m_uint_DC = 0;
			m_uint_RC = 0;
			oglDrawFlag = 0;

			// A gameStage of 0 means no game is running; the start time is restarted at the end of
			// nextGameStage.
			gameStage = 0;
			gameTotalTime = new TimeSpan( 0 );
			gameStartTime = new DateTime( 0 );

			activePictureBox = null;
			animationEventHandler = null;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The device and library shutdown calls run only on explicit disposal, and before the
			// component container is disposed.
			if( disposing )
			{
				BriteZa.SiTerminate();
				Magellan.CloseDevice();
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageStart = new System.Windows.Forms.TabPage();
			this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
			this.pictureBox11 = new System.Windows.Forms.PictureBox();
			this.tabPagePanUD = new System.Windows.Forms.TabPage();
			this.buttonPanUDRepeat = new System.Windows.Forms.Button();
			this.buttonPanUDDetail = new System.Windows.Forms.Button();
			this.pictureBox9 = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.tabPagePanLR = new System.Windows.Forms.TabPage();
			this.buttonPanLRRepeat = new System.Windows.Forms.Button();
			this.buttonPanLRDetail = new System.Windows.Forms.Button();
			this.pictureBox13 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.tabPageZoom = new System.Windows.Forms.TabPage();
			this.buttonZoomRepeat = new System.Windows.Forms.Button();
			this.buttonZoomDetail = new System.Windows.Forms.Button();
			this.pictureBox14 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.tabPageRotY = new System.Windows.Forms.TabPage();
			this.buttonRotYRepeat = new System.Windows.Forms.Button();
			this.buttonRotYDetail = new System.Windows.Forms.Button();
			this.pictureBox15 = new System.Windows.Forms.PictureBox();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.tabPageRotX = new System.Windows.Forms.TabPage();
			this.buttonRotXRepeat = new System.Windows.Forms.Button();
			this.buttonRotXDetail = new System.Windows.Forms.Button();
			this.pictureBox16 = new System.Windows.Forms.PictureBox();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.tabPageRotZ = new System.Windows.Forms.TabPage();
			this.buttonRotZRepeat = new System.Windows.Forms.Button();
			this.buttonRotZDetail = new System.Windows.Forms.Button();
			this.pictureBox17 = new System.Windows.Forms.PictureBox();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.tabPageAllActive = new System.Windows.Forms.TabPage();
			this.buttonPlayGame = new System.Windows.Forms.Button();
			this.buttonAllActiveRepeat = new System.Windows.Forms.Button();
			this.buttonAllActiveDetail = new System.Windows.Forms.Button();
			this.pictureBox18 = new System.Windows.Forms.PictureBox();
			this.pictureBox7 = new System.Windows.Forms.PictureBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonGameStop = new System.Windows.Forms.Button();
			this.tabPageFinish = new System.Windows.Forms.TabPage();
			this.buttonFinishDetail = new System.Windows.Forms.Button();
			this.pictureBox8 = new System.Windows.Forms.PictureBox();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemReset = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemMotionBar = new System.Windows.Forms.MenuItem();
			this.menuItemMotionHints = new System.Windows.Forms.MenuItem();
			this.menuItemRecord = new System.Windows.Forms.MenuItem();
			this.menuItemGameMode = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemSpeedControl = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemLangEnglish = new System.Windows.Forms.MenuItem();
			this.menuItemLangFrench = new System.Windows.Forms.MenuItem();
			this.menuItemLangGerman = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemCube = new System.Windows.Forms.MenuItem();
			this.menuItemTeapot = new System.Windows.Forms.MenuItem();
			this.buttonBack = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.panelModel = new System.Windows.Forms.Panel();
			this.pictureBoxGameGo = new System.Windows.Forms.PictureBox();
			this.panelFeedbackMeter = new System.Windows.Forms.Panel();
			this.labelRotX = new System.Windows.Forms.Label();
			this.labelPanUD = new System.Windows.Forms.Label();
			this.labelRotY = new System.Windows.Forms.Label();
			this.labelZoom = new System.Windows.Forms.Label();
			this.labelPanLR = new System.Windows.Forms.Label();
			this.labelRotZ = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.tabControl1.SuspendLayout();
			this.tabPageStart.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
			this.tabPagePanUD.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.tabPagePanLR.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.tabPageZoom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			this.tabPageRotY.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.tabPageRotX.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			this.tabPageRotZ.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			this.tabPageAllActive.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.tabPageFinish.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
			this.panelModel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGameGo)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Controls.Add(this.tabPageStart);
			this.tabControl1.Controls.Add(this.tabPagePanUD);
			this.tabControl1.Controls.Add(this.tabPagePanLR);
			this.tabControl1.Controls.Add(this.tabPageZoom);
			this.tabControl1.Controls.Add(this.tabPageRotY);
			this.tabControl1.Controls.Add(this.tabPageRotX);
			this.tabControl1.Controls.Add(this.tabPageRotZ);
			this.tabControl1.Controls.Add(this.tabPageAllActive);
			this.tabControl1.Controls.Add(this.tabPageFinish);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl1.Tag = "";
			this.toolTip1.SetToolTip(this.tabControl1, resources.GetString("tabControl1.ToolTip"));
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPageStart
			// 
			this.tabPageStart.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageStart.Controls.Add(this.axWindowsMediaPlayer1);
			this.tabPageStart.Controls.Add(this.pictureBox11);
			resources.ApplyResources(this.tabPageStart, "tabPageStart");
			this.tabPageStart.Name = "tabPageStart";
			this.tabPageStart.UseVisualStyleBackColor = true;
			// 
			// axWindowsMediaPlayer1
			// 
			resources.ApplyResources(this.axWindowsMediaPlayer1, "axWindowsMediaPlayer1");
			this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
			this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
			// 
			// pictureBox11
			// 
			this.pictureBox11.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.pictureBox11, "pictureBox11");
			this.pictureBox11.Name = "pictureBox11";
			this.pictureBox11.TabStop = false;
			// 
			// tabPagePanUD
			// 
			this.tabPagePanUD.BackColor = System.Drawing.SystemColors.Window;
			this.tabPagePanUD.Controls.Add(this.buttonPanUDRepeat);
			this.tabPagePanUD.Controls.Add(this.buttonPanUDDetail);
			this.tabPagePanUD.Controls.Add(this.pictureBox9);
			this.tabPagePanUD.Controls.Add(this.pictureBox1);
			resources.ApplyResources(this.tabPagePanUD, "tabPagePanUD");
			this.tabPagePanUD.Name = "tabPagePanUD";
			this.tabPagePanUD.UseVisualStyleBackColor = true;
			// 
			// buttonPanUDRepeat
			// 
			resources.ApplyResources(this.buttonPanUDRepeat, "buttonPanUDRepeat");
			this.buttonPanUDRepeat.BackColor = System.Drawing.SystemColors.Control;
			this.buttonPanUDRepeat.Name = "buttonPanUDRepeat";
			this.buttonPanUDRepeat.UseVisualStyleBackColor = false;
			this.buttonPanUDRepeat.Click += new System.EventHandler(this.repeatMediaFile);
			// 
			// buttonPanUDDetail
			// 
			resources.ApplyResources(this.buttonPanUDDetail, "buttonPanUDDetail");
			this.buttonPanUDDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonPanUDDetail.Name = "buttonPanUDDetail";
			this.buttonPanUDDetail.UseVisualStyleBackColor = false;
			this.buttonPanUDDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox9
			// 
			resources.ApplyResources(this.pictureBox9, "pictureBox9");
			this.pictureBox9.Name = "pictureBox9";
			this.pictureBox9.TabStop = false;
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox1, resources.GetString("pictureBox1.ToolTip"));
			this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGif_Paint);
			// 
			// tabPagePanLR
			// 
			this.tabPagePanLR.BackColor = System.Drawing.SystemColors.Window;
			this.tabPagePanLR.Controls.Add(this.buttonPanLRRepeat);
			this.tabPagePanLR.Controls.Add(this.buttonPanLRDetail);
			this.tabPagePanLR.Controls.Add(this.pictureBox13);
			this.tabPagePanLR.Controls.Add(this.pictureBox2);
			resources.ApplyResources(this.tabPagePanLR, "tabPagePanLR");
			this.tabPagePanLR.Name = "tabPagePanLR";
			this.tabPagePanLR.UseVisualStyleBackColor = true;
			// 
			// buttonPanLRRepeat
			// 
			resources.ApplyResources(this.buttonPanLRRepeat, "buttonPanLRRepeat");
			this.buttonPanLRRepeat.BackColor = System.Drawing.SystemColors.Control;
			this.buttonPanLRRepeat.Name = "buttonPanLRRepeat";
			this.buttonPanLRRepeat.UseVisualStyleBackColor = false;
			this.buttonPanLRRepeat.Click += new System.EventHandler(this.repeatMediaFile);
			// 
			// buttonPanLRDetail
			// 
			resources.ApplyResources(this.buttonPanLRDetail, "buttonPanLRDetail");
			this.buttonPanLRDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonPanLRDetail.Name = "buttonPanLRDetail";
			this.buttonPanLRDetail.UseVisualStyleBackColor = false;
			this.buttonPanLRDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox13
			// 
			resources.ApplyResources(this.pictureBox13, "pictureBox13");
			this.pictureBox13.Name = "pictureBox13";
			this.pictureBox13.TabStop = false;
			// 
			// pictureBox2
			// 
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox2, resources.GetString("pictureBox2.ToolTip"));
			this.pictureBox2.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGif_Paint);
			// 
			// tabPageZoom
			// 
			this.tabPageZoom.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageZoom.Controls.Add(this.buttonZoomRepeat);
			this.tabPageZoom.Controls.Add(this.buttonZoomDetail);
			this.tabPageZoom.Controls.Add(this.pictureBox14);
			this.tabPageZoom.Controls.Add(this.pictureBox3);
			resources.ApplyResources(this.tabPageZoom, "tabPageZoom");
			this.tabPageZoom.Name = "tabPageZoom";
			this.tabPageZoom.UseVisualStyleBackColor = true;
			// 
			// buttonZoomRepeat
			// 
			resources.ApplyResources(this.buttonZoomRepeat, "buttonZoomRepeat");
			this.buttonZoomRepeat.BackColor = System.Drawing.SystemColors.Control;
			this.buttonZoomRepeat.Name = "buttonZoomRepeat";
			this.buttonZoomRepeat.UseVisualStyleBackColor = false;
			this.buttonZoomRepeat.Click += new System.EventHandler(this.repeatMediaFile);
			// 
			// buttonZoomDetail
			// 
			resources.ApplyResources(this.buttonZoomDetail, "buttonZoomDetail");
			this.buttonZoomDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonZoomDetail.Name = "buttonZoomDetail";
			this.buttonZoomDetail.UseVisualStyleBackColor = false;
			this.buttonZoomDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox14
			// 
			resources.ApplyResources(this.pictureBox14, "pictureBox14");
			this.pictureBox14.Name = "pictureBox14";
			this.pictureBox14.TabStop = false;
			// 
			// pictureBox3
			// 
			resources.ApplyResources(this.pictureBox3, "pictureBox3");
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox3, resources.GetString("pictureBox3.ToolTip"));
			this.pictureBox3.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGif_Paint);
			// 
			// tabPageRotY
			// 
			this.tabPageRotY.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageRotY.Controls.Add(this.buttonRotYRepeat);
			this.tabPageRotY.Controls.Add(this.buttonRotYDetail);
			this.tabPageRotY.Controls.Add(this.pictureBox15);
			this.tabPageRotY.Controls.Add(this.pictureBox4);
			resources.ApplyResources(this.tabPageRotY, "tabPageRotY");
			this.tabPageRotY.Name = "tabPageRotY";
			this.tabPageRotY.UseVisualStyleBackColor = true;
			// 
			// buttonRotYRepeat
			// 
			resources.ApplyResources(this.buttonRotYRepeat, "buttonRotYRepeat");
			this.buttonRotYRepeat.BackColor = System.Drawing.SystemColors.Control;
			this.buttonRotYRepeat.Name = "buttonRotYRepeat";
			this.buttonRotYRepeat.UseVisualStyleBackColor = false;
			this.buttonRotYRepeat.Click += new System.EventHandler(this.repeatMediaFile);
			// 
			// buttonRotYDetail
			// 
			resources.ApplyResources(this.buttonRotYDetail, "buttonRotYDetail");
			this.buttonRotYDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonRotYDetail.Name = "buttonRotYDetail";
			this.buttonRotYDetail.UseVisualStyleBackColor = false;
			this.buttonRotYDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox15
			// 
			resources.ApplyResources(this.pictureBox15, "pictureBox15");
			this.pictureBox15.Name = "pictureBox15";
			this.pictureBox15.TabStop = false;
			// 
			// pictureBox4
			// 
			resources.ApplyResources(this.pictureBox4, "pictureBox4");
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox4, resources.GetString("pictureBox4.ToolTip"));
			this.pictureBox4.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGif_Paint);
			// 
			// tabPageRotX
			// 
			this.tabPageRotX.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageRotX.Controls.Add(this.buttonRotXRepeat);
			this.tabPageRotX.Controls.Add(this.buttonRotXDetail);
			this.tabPageRotX.Controls.Add(this.pictureBox16);
			this.tabPageRotX.Controls.Add(this.pictureBox5);
			resources.ApplyResources(this.tabPageRotX, "tabPageRotX");
			this.tabPageRotX.Name = "tabPageRotX";
			this.tabPageRotX.UseVisualStyleBackColor = true;
			// 
			// buttonRotXRepeat
			// 
			resources.ApplyResources(this.buttonRotXRepeat, "buttonRotXRepeat");
			this.buttonRotXRepeat.BackColor = System.Drawing.SystemColors.Control;
			this.buttonRotXRepeat.Name = "buttonRotXRepeat";
			this.buttonRotXRepeat.UseVisualStyleBackColor = false;
			this.buttonRotXRepeat.Click += new System.EventHandler(this.repeatMediaFile);
			// 
			// buttonRotXDetail
			// 
			resources.ApplyResources(this.buttonRotXDetail, "buttonRotXDetail");
			this.buttonRotXDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonRotXDetail.Name = "buttonRotXDetail";
			this.buttonRotXDetail.UseVisualStyleBackColor = false;
			this.buttonRotXDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox16
			// 
			resources.ApplyResources(this.pictureBox16, "pictureBox16");
			this.pictureBox16.Name = "pictureBox16";
			this.pictureBox16.TabStop = false;
			// 
			// pictureBox5
			// 
			resources.ApplyResources(this.pictureBox5, "pictureBox5");
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox5, resources.GetString("pictureBox5.ToolTip"));
			this.pictureBox5.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGif_Paint);
			// 
			// tabPageRotZ
			// 
			this.tabPageRotZ.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageRotZ.Controls.Add(this.buttonRotZRepeat);
			this.tabPageRotZ.Controls.Add(this.buttonRotZDetail);
			this.tabPageRotZ.Controls.Add(this.pictureBox17);
			this.tabPageRotZ.Controls.Add(this.pictureBox6);
			resources.ApplyResources(this.tabPageRotZ, "tabPageRotZ");
			this.tabPageRotZ.Name = "tabPageRotZ";
			this.tabPageRotZ.UseVisualStyleBackColor = true;
			// 
			// buttonRotZRepeat
			// 
			resources.ApplyResources(this.buttonRotZRepeat, "buttonRotZRepeat");
			this.buttonRotZRepeat.BackColor = System.Drawing.SystemColors.Control;
			this.buttonRotZRepeat.Name = "buttonRotZRepeat";
			this.buttonRotZRepeat.UseVisualStyleBackColor = false;
			this.buttonRotZRepeat.Click += new System.EventHandler(this.repeatMediaFile);
			// 
			// buttonRotZDetail
			// 
			resources.ApplyResources(this.buttonRotZDetail, "buttonRotZDetail");
			this.buttonRotZDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonRotZDetail.Name = "buttonRotZDetail";
			this.buttonRotZDetail.UseVisualStyleBackColor = false;
			this.buttonRotZDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox17
			// 
			resources.ApplyResources(this.pictureBox17, "pictureBox17");
			this.pictureBox17.Name = "pictureBox17";
			this.pictureBox17.TabStop = false;
			// 
			// pictureBox6
			// 
			resources.ApplyResources(this.pictureBox6, "pictureBox6");
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox6, resources.GetString("pictureBox6.ToolTip"));
			this.pictureBox6.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGif_Paint);
			// 
			// tabPageAllActive
			// 
			this.tabPageAllActive.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageAllActive.Controls.Add(this.buttonPlayGame);
			this.tabPageAllActive.Controls.Add(this.buttonAllActiveRepeat);
			this.tabPageAllActive.Controls.Add(this.buttonAllActiveDetail);
			this.tabPageAllActive.Controls.Add(this.pictureBox18);
			this.tabPageAllActive.Controls.Add(this.pictureBox7);
			this.tabPageAllActive.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.tabPageAllActive, "tabPageAllActive");
			this.tabPageAllActive.Name = "tabPageAllActive";
			this.tabPageAllActive.UseVisualStyleBackColor = true;
			// 
			// buttonPlayGame
			// 
			this.buttonPlayGame.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.buttonPlayGame, "buttonPlayGame");
			this.buttonPlayGame.Name = "buttonPlayGame";
			this.buttonPlayGame.UseVisualStyleBackColor = false;
			this.buttonPlayGame.Click += new System.EventHandler(this.buttonPlayGame_Click);
			// 
			// buttonAllActiveRepeat
			// 
			resources.ApplyResources(this.buttonAllActiveRepeat, "buttonAllActiveRepeat");
			this.buttonAllActiveRepeat.BackColor = System.Drawing.SystemColors.Control;
			this.buttonAllActiveRepeat.Name = "buttonAllActiveRepeat";
			this.buttonAllActiveRepeat.UseVisualStyleBackColor = false;
			this.buttonAllActiveRepeat.Click += new System.EventHandler(this.repeatMediaFile);
			// 
			// buttonAllActiveDetail
			// 
			resources.ApplyResources(this.buttonAllActiveDetail, "buttonAllActiveDetail");
			this.buttonAllActiveDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonAllActiveDetail.Name = "buttonAllActiveDetail";
			this.buttonAllActiveDetail.UseVisualStyleBackColor = false;
			this.buttonAllActiveDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox18
			// 
			resources.ApplyResources(this.pictureBox18, "pictureBox18");
			this.pictureBox18.Name = "pictureBox18";
			this.pictureBox18.TabStop = false;
			// 
			// pictureBox7
			// 
			resources.ApplyResources(this.pictureBox7, "pictureBox7");
			this.pictureBox7.Name = "pictureBox7";
			this.pictureBox7.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox7, resources.GetString("pictureBox7.ToolTip"));
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.buttonGameStop);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// buttonGameStop
			// 
			resources.ApplyResources(this.buttonGameStop, "buttonGameStop");
			this.buttonGameStop.Name = "buttonGameStop";
			this.buttonGameStop.Click += new System.EventHandler(this.buttonGameStop_Click);
			// 
			// tabPageFinish
			// 
			this.tabPageFinish.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(191)), ((System.Byte)(86)));
			this.tabPageFinish.Controls.Add(this.buttonFinishDetail);
			this.tabPageFinish.Controls.Add(this.pictureBox8);
			resources.ApplyResources(this.tabPageFinish, "tabPageFinish");
			this.tabPageFinish.Name = "tabPageFinish";
			this.tabPageFinish.UseVisualStyleBackColor = true;
			// 
			// buttonFinishDetail
			// 
			resources.ApplyResources(this.buttonFinishDetail, "buttonFinishDetail");
			this.buttonFinishDetail.BackColor = System.Drawing.SystemColors.Control;
			this.buttonFinishDetail.Name = "buttonFinishDetail";
			this.buttonFinishDetail.UseVisualStyleBackColor = false;
			this.buttonFinishDetail.Click += new System.EventHandler(this.linkDetails_LinkClicked);
			// 
			// pictureBox8
			// 
			resources.ApplyResources(this.pictureBox8, "pictureBox8");
			this.pictureBox8.Name = "pictureBox8";
			this.pictureBox8.TabStop = false;
			// 
			// statusBar1
			// 
			resources.ApplyResources(this.statusBar1, "statusBar1");
			this.statusBar1.Name = "statusBar1";
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemReset,
																					  this.menuItem6,
																					  this.menuItemExit});
			resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// menuItemReset
			// 
			this.menuItemReset.Index = 0;
			resources.ApplyResources(this.menuItemReset, "menuItemReset");
			this.menuItemReset.Click += new System.EventHandler(this.resetModelView);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			resources.ApplyResources(this.menuItem6, "menuItem6");
			// 
			// menuItemExit
			// 
			this.menuItemExit.Index = 2;
			resources.ApplyResources(this.menuItemExit, "menuItemExit");
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 3;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemAbout});
			resources.ApplyResources(this.menuItem2, "menuItem2");
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 0;
			resources.ApplyResources(this.menuItemAbout, "menuItemAbout");
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem4,
																					  this.menuItem3,
																					  this.menuItem2});
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemMotionBar,
																					  this.menuItemMotionHints,
																					  this.menuItemRecord,
																					  this.menuItemGameMode,
																					  this.menuItem7,
																					  this.menuItemSpeedControl,
																					  this.menuItem5});
			resources.ApplyResources(this.menuItem4, "menuItem4");
			// 
			// menuItemMotionBar
			// 
			this.menuItemMotionBar.Index = 0;
			resources.ApplyResources(this.menuItemMotionBar, "menuItemMotionBar");
			this.menuItemMotionBar.Click += new System.EventHandler(this.menuItemMotionBar_Click);
			// 
			// menuItemMotionHints
			// 
			this.menuItemMotionHints.Checked = true;
			this.menuItemMotionHints.Index = 1;
			resources.ApplyResources(this.menuItemMotionHints, "menuItemMotionHints");
			this.menuItemMotionHints.Click += new System.EventHandler(this.menuItemMotionHints_Click);
			// 
			// menuItemRecord
			// 
			this.menuItemRecord.Index = 2;
			resources.ApplyResources(this.menuItemRecord, "menuItemRecord");
			this.menuItemRecord.Click += new System.EventHandler(this.menuItemModel_Click);
			// 
			// menuItemGameMode
			// 
			this.menuItemGameMode.Checked = true;
			this.menuItemGameMode.Index = 3;
			resources.ApplyResources(this.menuItemGameMode, "menuItemGameMode");
			this.menuItemGameMode.Click += new System.EventHandler(this.menuItemGameMode_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 4;
			resources.ApplyResources(this.menuItem7, "menuItem7");
			// 
			// menuItemSpeedControl
			// 
			this.menuItemSpeedControl.Index = 5;
			resources.ApplyResources(this.menuItemSpeedControl, "menuItemSpeedControl");
			this.menuItemSpeedControl.Click += new System.EventHandler(this.menuItemSpeedControl_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 6;
			this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemLangEnglish,
																					  this.menuItemLangFrench,
																					  this.menuItemLangGerman});
			resources.ApplyResources(this.menuItem5, "menuItem5");
			// 
			// menuItemLangEnglish
			// 
			this.menuItemLangEnglish.DefaultItem = true;
			this.menuItemLangEnglish.Index = 0;
			resources.ApplyResources(this.menuItemLangEnglish, "menuItemLangEnglish");
			// 
			// menuItemLangFrench
			// 
			this.menuItemLangFrench.Index = 1;
			resources.ApplyResources(this.menuItemLangFrench, "menuItemLangFrench");
			// 
			// menuItemLangGerman
			// 
			this.menuItemLangGerman.Index = 2;
			resources.ApplyResources(this.menuItemLangGerman, "menuItemLangGerman");
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItemCube,
																					  this.menuItemTeapot});
			resources.ApplyResources(this.menuItem3, "menuItem3");
			// 
			// menuItemCube
			// 
			this.menuItemCube.Index = 0;
			this.menuItemCube.RadioCheck = true;
			resources.ApplyResources(this.menuItemCube, "menuItemCube");
			this.menuItemCube.Click += new System.EventHandler(this.menuItemModel_Click);
			// 
			// menuItemTeapot
			// 
			this.menuItemTeapot.Checked = true;
			this.menuItemTeapot.Index = 1;
			this.menuItemTeapot.RadioCheck = true;
			resources.ApplyResources(this.menuItemTeapot, "menuItemTeapot");
			this.menuItemTeapot.Click += new System.EventHandler(this.menuItemModel_Click);
			// 
			// buttonBack
			// 
			resources.ApplyResources(this.buttonBack, "buttonBack");
			this.buttonBack.BackColor = System.Drawing.SystemColors.Control;
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.UseVisualStyleBackColor = false;
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// buttonNext
			// 
			resources.ApplyResources(this.buttonNext, "buttonNext");
			this.buttonNext.BackColor = System.Drawing.SystemColors.Control;
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.UseVisualStyleBackColor = false;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// panelModel
			// 
			resources.ApplyResources(this.panelModel, "panelModel");
			this.panelModel.BackColor = System.Drawing.Color.Black;
			this.panelModel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelModel.Controls.Add(this.pictureBoxGameGo);
			this.panelModel.Cursor = System.Windows.Forms.Cursors.Cross;
			this.panelModel.Name = "panelModel";
			this.panelModel.Paint += new System.Windows.Forms.PaintEventHandler(this.panelModel_Paint);
			this.panelModel.SizeChanged += new System.EventHandler(this.panelModel_SizeChanged);
			// 
			// pictureBoxGameGo
			// 
			resources.ApplyResources(this.pictureBoxGameGo, "pictureBoxGameGo");
			this.pictureBoxGameGo.Name = "pictureBoxGameGo";
			this.pictureBoxGameGo.TabStop = false;
			// 
			// panelFeedbackMeter
			// 
			resources.ApplyResources(this.panelFeedbackMeter, "panelFeedbackMeter");
			this.panelFeedbackMeter.BackColor = System.Drawing.Color.DarkGray;
			this.panelFeedbackMeter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelFeedbackMeter.Name = "panelFeedbackMeter";
			this.toolTip1.SetToolTip(this.panelFeedbackMeter, resources.GetString("panelFeedbackMeter.ToolTip"));
			this.panelFeedbackMeter.Paint += new System.Windows.Forms.PaintEventHandler(this.panelFeedbackMeter_Paint);
			this.panelFeedbackMeter.SizeChanged += new System.EventHandler(this.panelFeedbackMeter_SizeChanged);
			// 
			// labelRotX
			// 
			resources.ApplyResources(this.labelRotX, "labelRotX");
			this.labelRotX.BackColor = System.Drawing.SystemColors.Window;
			this.labelRotX.Name = "labelRotX";
			// 
			// labelPanUD
			// 
			resources.ApplyResources(this.labelPanUD, "labelPanUD");
			this.labelPanUD.BackColor = System.Drawing.SystemColors.Window;
			this.labelPanUD.Name = "labelPanUD";
			// 
			// labelRotY
			// 
			resources.ApplyResources(this.labelRotY, "labelRotY");
			this.labelRotY.BackColor = System.Drawing.SystemColors.Window;
			this.labelRotY.Name = "labelRotY";
			// 
			// labelZoom
			// 
			resources.ApplyResources(this.labelZoom, "labelZoom");
			this.labelZoom.BackColor = System.Drawing.SystemColors.Window;
			this.labelZoom.Name = "labelZoom";
			// 
			// labelPanLR
			// 
			resources.ApplyResources(this.labelPanLR, "labelPanLR");
			this.labelPanLR.BackColor = System.Drawing.SystemColors.Window;
			this.labelPanLR.Name = "labelPanLR";
			// 
			// labelRotZ
			// 
			resources.ApplyResources(this.labelRotZ, "labelRotZ");
			this.labelRotZ.BackColor = System.Drawing.SystemColors.Window;
			this.labelRotZ.Name = "labelRotZ";
			// 
			// Form1
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(79)), ((System.Byte)(84)), ((System.Byte)(89)));
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.labelRotX);
			this.Controls.Add(this.labelPanUD);
			this.Controls.Add(this.labelRotY);
			this.Controls.Add(this.labelZoom);
			this.Controls.Add(this.labelPanLR);
			this.Controls.Add(this.labelRotZ);
			this.Controls.Add(this.panelFeedbackMeter);
			this.Controls.Add(this.panelModel);
			this.Controls.Add(this.buttonNext);
			this.Controls.Add(this.buttonBack);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "Form1";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.tabControl1.ResumeLayout(false);
			this.tabPageStart.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
			this.tabPagePanUD.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.tabPagePanLR.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.tabPageZoom.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			this.tabPageRotY.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.tabPageRotX.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			this.tabPageRotZ.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
			this.tabPageAllActive.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.tabPageFinish.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
			this.panelModel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGameGo)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// Any command-line argument at all sets Show3Dx4, which Form1_Load uses to show
			// Form3Dx4 when not in evaluation mode.
			Application.Run(new Form1(args.Length != 0));
		}

		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			// Move to the next tab
			if (this.tabControl1.SelectedIndex < this.tabControl1.TabCount-1)
			{
				// Setting SelectedIndex raises SelectedIndexChanged, so all per-tab setup happens
				// in tabControl1_SelectedIndexChanged.
				this.tabControl1.SelectedIndex += 1;
			}
		}

		private void player_PlayStateChange(object sender, System.Windows.Forms.AxHost.ConnectionPointCookie e)
		{
		}

		private void buttonBack_Click(object sender, System.EventArgs e)
		{
			// Move back one tab
			if (this.tabControl1.SelectedIndex > 0)
			{
				this.tabControl1.SelectedIndex -= 1;
			}
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The model is shown only on the middle tabs; with nine tabs, that is indices 1
			// through 7.
			bool isAnimationVisible = (this.tabControl1.SelectedIndex > 0 && this.tabControl1.SelectedIndex < tabControl1.TabCount-1);

			this.panelModel.Visible = isAnimationVisible;

			this.setMotionBarVisibility(isAnimationVisible);

			// Back is disabled on the first tab and Next on the last, which matches the bounds
			// checked in the two button handlers.
			this.buttonBack.Enabled = this.tabControl1.SelectedIndex != 0;
			this.buttonNext.Enabled = this.tabControl1.SelectedIndex != this.tabControl1.TabCount-1;

			this.statusBar1.Text = this.tabControl1.SelectedTab.ToolTipText;

			// The ghost flag is recomputed for the new tab before the view is reset and the panel
			// repainted.
			this.setOglGhostFlag(true);
			Magellan.ResetView();
			panelModel.Invalidate(false);

			// Only allow certain motions depending on active tab
			Magellan.SetAllowedMotion((Magellan.MotionData)(this.tabControl1.SelectedIndex+1));

			// Bad-motion counts from the previous tab are cleared so they cannot trigger the error
			// dialog on this one.
			this.resetBadMotionCounts();
			// animateCount and maxAnimateCount bound how many frames OnFrameChanged advances
			// before it stops the GIF: 53 on most tabs and 50000 on the finish tab.
			animateCount = 0;
			if (tabControl1.SelectedTab == tabPageFinish)
			{
				maxAnimateCount = 50000;
			}
			else
			{
				maxAnimateCount = 53;
			}

			this.startAnimation();
			// Audio plays automatically only on a tab's first visit, because the visited flag is
			// read here before it is set below.
			this.setAudioFile(this.tabControl1.SelectedIndex, !tabPageWasVisited[tabControl1.SelectedIndex]);
			
			// The start and finish tabs count as visited on arrival; the animation tabs count only
			// once the controller moves (see WndProc).
			if(!isAnimationVisible)
			{
				tabPageWasVisited[tabControl1.SelectedIndex] = true;
			}

			// Cleared so the first device event on this tab marks it visited.
			this.controllerWasMoved = false;

			if (this.buttonNext.Enabled)
			{
				this.buttonNext.Focus();
			}
			else
			{
				this.buttonBack.Focus();
			}
		}

		private void panelModel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// No drawing happens on the start tab or before DemoInitOpenGL has produced a
			// rendering context.
			if( tabControl1.SelectedIndex != 0 && m_uint_RC != 0 )
            {
				OpenGL.WGL.OpenGLDraw( panelModel.ClientSize.Width,
					                   panelModel.ClientSize.Height,
									   m_uint_DC,
									   Magellan.mathFrame,
									   oglDrawFlag );
 			}
		}

		/// <summary>
		/// Sets the drawGhost bit only when all five conditions hold: all-axes tab, game mode on,
		/// stage 1 to 3, and visible is true. Otherwise the bit is cleared. The other bits of
		/// oglDrawFlag are left untouched.
		/// </summary>
		private void setOglGhostFlag( bool visible )
		{
			if	(tabControl1.SelectedTab == tabPageAllActive &&
				 menuItemGameMode.Checked == true &&
				 gameStage > 0 &&
				 gameStage < 4 &&
				 visible )
			{
				oglDrawFlag |= (uint)OpenGL.WGL.DrawFlags.drawGhost;
			}
			else
			{
				oglDrawFlag &= (uint)~OpenGL.WGL.DrawFlags.drawGhost;
			}
		}

		/// <summary>
		/// Every message reaches base.WndProc at the end. Device messages are acted on only while
		/// the model panel is visible.
		/// </summary>
		protected override void WndProc(ref Message m )
		{
			// GetDeviceMessage fills magellanEvent, which DrawMotionBar later reads for the bar
			// heights.
			if( Magellan.GetDeviceMessage( ref m, ref magellanEvent ) && panelModel.Visible )
			{
				// Only motion events are checked by validMotion. A rejected event opens the error
				// dialog and is not applied to the model.
				if( magellanEvent.EventType == Magellan.MagellanEventTypes.MotionEvent && !validMotion( magellanEvent ) )
				{
					showMotionErrorDlg();
				}
				else if (!this.isErrorDlgVisible && !gameDlgIsVisible)
				{
					// Device events are ignored while the error dialog or a game dialog is modal.
					// Motion and button events redraw only once a rendering context exists.
					if ( m_uint_RC != 0 &&
							( magellanEvent.EventType == Magellan.MagellanEventTypes.MotionEvent ||
							magellanEvent.EventType == Magellan.MagellanEventTypes.ButtonPressEvent ) )
					{
                        pictureBoxGameGo.Visible = false;
						// The first movement on a tab marks it visited; Form1_Closing checks these
						// flags.
						if( !controllerWasMoved )
						{
							controllerWasMoved = true;
							tabPageWasVisited[ this.tabControl1.SelectedIndex ] = true;
						}
						Magellan.UpdateTransformMatrix( magellanEvent );

						// A nonzero return from OpenGLDraw advances the game through
						// nextGameStage.
						if( OpenGL.WGL.OpenGLDraw( panelModel.ClientSize.Width,
												   panelModel.ClientSize.Height,
												   m_uint_DC,
												   Magellan.mathFrame,
												   oglDrawFlag ) != 0 )
						{
							nextGameStage();
						}
					}
					else if (magellanEvent.EventType == Magellan.MagellanEventTypes.ZeroEvent)
					{
						// A zero event clears the stored motion so the bars drop to nothing.
						// Setting the count to 50 makes the next DrawMotionBar call draw instead
						// of being throttled.
						magellanEvent.YData = magellanEvent.XData = magellanEvent.ZData = 0;
						magellanEvent.BData = magellanEvent.AData = magellanEvent.CData = 0;
						motionBarCount = 50;
					}

					// The meter is refreshed after every handled event, but DrawMotionBar itself
					// skips most calls.
					this.DrawMotionBar();
				}
			}
			base.WndProc( ref m );
		}

		/// <summary>
		/// Counts strokes on axes other than the current tab's own axis and rejects the event once
		/// 30 have built up. Any event with no stray stroke resets the count, so only a run of
		/// offending events triggers the dialog. For example, on the first axis tab (tab 0), an
		/// event with X and Z both beyond 1100 adds 2.
		/// </summary>
		private bool validMotion( Magellan.MagellanEvent e )
		{
			int i, tab;
			// This order matches the tab order and the planeString table in showMotionErrorDlg.
			int[] motion = { e.YData, e.XData, e.ZData, e.BData, e.AData, e.CData };

			// tab is the zero-based axis of the selected tab; SelectedIndex 7, the all-axes tab,
			// gives 6.
			tab = tabControl1.SelectedIndex - 1;

			if( !menuItemMotionHints.Checked || tab == 6 )
			{
				// When motion error feedback is turned off or when on the all-axes tab, ignore bad motions.
				return true;
			}

			int oldBadMotionTotal = badMotionTotalCnt;
			for( i = 0; i < 6; i++ )
			{
				// The threshold applies to either sign. A stroke on the tab's own axis never
				// counts, however large.
				if( motion[ i ] > 1100 || motion[ i ] < -1100 )
				{
					if( i != tab )
					{
						badMotionTotalCnt ++;
						badMotionCounts[ i ] ++;
					}
				}
			}

			// The total did not grow, so this event was clean and the counts restart.
			if( oldBadMotionTotal == badMotionTotalCnt )
			{
				resetBadMotionCounts();
			}

			return( badMotionTotalCnt < 30 );
		}

		private void resetBadMotionCounts()
		{
			for( int i = 0; i < 6; i++ )
				badMotionCounts[ i ] = 0;

			badMotionTotalCnt = 0;
		}

		/// <summary>
		/// Does nothing if the dialog is already open or the device type is unknown, since the
		/// device-name lookup below needs a known type.
		/// </summary>
		private void showMotionErrorDlg()
		{
			if( isErrorDlgVisible || Magellan.GetDeviceType() == Magellan.DeviceType.UnknownDevice )
				return;

			String[] deviceSpecificString =
			{
				"SpaceBall",
				"SpaceMouse",
				"CadMan",
				"Traveler",
				"SpacePilot",
			};

			String[] planeString =
			{
				"panUD",
				"panLR",
				"panFB",
				"rotY",
				"rotX",
				"rotZ",
			};

			// The image for the axis the user should use comes from the device name and the
			// current tab. SelectedIndex is 1 to 6 here, because validMotion accepts everything on
			// tab 7, and panelModel is hidden on tabs 0 and 8.
			String colorBitmapName = "_3DDemo.AlertBitmaps." + deviceSpecificString[ (int)Magellan.GetDeviceType() ] + "_more_" + planeString[ tabControl1.SelectedIndex - 1 ] + ".jpg";
			
			// Picks the first axis with the strictly largest count. For example, counts
			// {0,12,12,0,3,0} give axis 1, because ties keep the lower index.
			int offendingPlane = 0;
			int maxOffenses = 0;
			for( int i=0; i<6; i++ )
				if( badMotionCounts[ i ] > maxOffenses )
				{
					offendingPlane = i;
					maxOffenses = badMotionCounts[ i ];
				}

			String bwBitmapName = "_3DDemo.AlertBitmaps." + deviceSpecificString[ (int)Magellan.GetDeviceType() ] + "_less_" + planeString[ offendingPlane ] + ".jpg";
                
			// The flag stays set while ShowDialog runs its nested message loop, so WndProc ignores
			// device events until the dialog closes.
			isErrorDlgVisible = true;
			Form badMotionForm = new BadMotionForm( colorBitmapName, bwBitmapName );
			badMotionForm.ShowDialog();
			isErrorDlgVisible = false;
		}

		private void resetModelView(object sender, System.EventArgs e)
		{
			Magellan.ResetView();
			// Refresh repaints at once, unlike the Invalidate calls elsewhere.
			panelModel.Refresh();
		}

		/// <summary>
		/// Shared by every Repeat button. It resets the view, restarts the GIF count and replays
		/// the current media from position zero; a failure to play is swallowed.
		/// </summary>
		private void repeatMediaFile(object sender, System.EventArgs e)
		{
			resetModelView( sender, e );
			animateCount = 0;
			this.startAnimation();
			
			
			axWindowsMediaPlayer1.Ctlcontrols.stop();
			axWindowsMediaPlayer1.Ctlcontrols.currentPosition = 0;
			try
			{
				axWindowsMediaPlayer1.Ctlcontrols.play();
			}
			catch( Exception )
			{

			}
		}

		private void panelFeedbackMeter_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// A count of 50 passes the throttle in DrawMotionBar, so a paint always redraws the
			// meter.
			motionBarCount = 50;
			DrawMotionBar();
		}

		/// <summary>
		/// Throttle: starting from 0, the calls draw, skip, skip, skip, skip, draw, then repeat.
		/// That is two draws in every six calls, one after the other.
		/// </summary>
		private void DrawMotionBar()
		{
			Color c1, c2;

			if( motionBarCount == 0 )
			{
				motionBarCount ++;
			}
			else
			{
				if( motionBarCount++ < 5) return;
				motionBarCount = 0;
			}

			// Positive bars grow up from barBottom and negative bars grow down from it; barBottom
			// is the vertical middle moved 8 pixels down.
			int middle = panelFeedbackMeter.ClientSize.Height / 2;
			float barWidth = panelFeedbackMeter.ClientSize.Width / 6f;
			float barLeft = 0f;
			int barBottom = (int)(panelFeedbackMeter.ClientSize.Height * 0.5);
			barBottom += 8;
			Rectangle bar = new Rectangle(0,0,(int)barWidth,1);
			int[] motion = { magellanEvent.YData, magellanEvent.XData, magellanEvent.ZData,
							   magellanEvent.BData,magellanEvent.AData,magellanEvent.CData};
			float[] maxval = {1500,1500,1500, 1500,1500,1500 };
			float[] motionscale = {4,4,4, 4,4,4  };

			// Draw.
			Graphics g = this.panelFeedbackMeter.CreateGraphics();
			offScreenDC.Clear(panelFeedbackMeter.BackColor);
			for (int i = 0; i < 6; i++)
			{
				// An axis is active when it belongs to the selected tab, or on the all-axes tab
				// (TabCount-2), where every axis is active.
				bool nowActiveAxis = ( this.tabControl1.SelectedIndex == i+1 || 
										this.tabControl1.SelectedIndex == this.tabControl1.TabCount - 2);
				// Active axes show any nonzero value. Other axes show only values beyond plus or
				// minus 80.
				if ( (nowActiveAxis && ( motion[i] > 0 || motion[i] < 0  ) ) ||
					( this.tabControl1.SelectedIndex != i+1 && (motion[i] > 80 || motion[i] < -80 ) ) )
				{
					if (motion[i] >= 0)
					{
						// Height is motion*4/1500*middle. With middle 40, a motion of 150 gives
						// 16, and 750 gives 80, which is clamped to 40. Odd heights are rounded up
						// to even, and the minimum of 1 becomes 2.
						bar.Height = (int)(motion[i] * motionscale[i] / maxval[i] * middle);
						if (bar.Height < 1) 
						{
							bar.Height = 1;
						}
						if (bar.Height%2 != 0) bar.Height++;
						if (bar.Height > middle) bar.Height = middle;
						bar.Y = barBottom - bar.Height;
						if (nowActiveAxis)
						{
							// Active axes use green and the others purple, each blending to light
							// grey. The negative branch swaps the colours so the coloured end is
							// always at the bar's tip.
							c1 = Color.FromArgb(128,191,86);
							c2 = Color.FromArgb(220,220,220);
						}
						else
						{
							c1 = Color.FromArgb(100,95,170);
							c2 = Color.FromArgb(220,220,220);
						}
					}
					else 
					{
						bar.Height = (int)(-motion[i] * motionscale[i] / maxval[i] * middle);;
						if (bar.Height < 1) bar.Height = 1;
						if (bar.Height%2 != 0) bar.Height++;
						if (bar.Height > middle) bar.Height = middle;
						bar.Y = barBottom;
						if (nowActiveAxis)
						{
							c1 = Color.FromArgb(220,220,220);
							c2 = Color.FromArgb(128,191,86);
						}
						else
						{
							c1 = Color.FromArgb(220,220,220);
							c2 = Color.FromArgb(100,95,170);
						}
					}

					// Make the gradient brush one pixel taller than the bar:
					bar.Height = bar.Height + 1;
					bar.Y = bar.Y -1;
					LinearGradientBrush lBrush = new LinearGradientBrush(bar, c1, c2, LinearGradientMode.Vertical);
					// The rectangle is restored so the fill itself keeps the computed size.
					bar.Y = bar.Y +1;
					bar.Height = bar.Height -1;
					// Drawing goes to the off-screen bitmap, and the whole meter is copied to the
					// panel in the single DrawImage call at the end.
					offScreenDC.FillRectangle(lBrush,bar);
				}
				// Draw dividers.
				if (i > 0 && i < 6)
					offScreenDC.DrawLine( Pens.White,
						bar.X,
						0,
						bar.X,
						panelFeedbackMeter.ClientSize.Height);
				// barLeft is kept as a float so rounding does not build up. With a width of 100,
				// the dividers fall at 16, 33, 50, 66 and 83, which is five lines for six columns.
				barLeft += barWidth;
				bar.X = (int)barLeft;
			}
			g.DrawImage(offScreenBmp,0,0);
		}

		private void panelModel_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the device's window size in step with the panel, as Form1_Load and
			// menuItemMotionBar_Click also do.
			Magellan.SetWindowSize( panelModel.ClientSize.Width,
									panelModel.ClientSize.Height );
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			Form aboutDialog = new AboutDialogForm();
			aboutDialog.ShowDialog();
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			if( Environment.OSVersion.Version.Major > 4 &&
				Environment.OSVersion.Version.Minor > 0 &&
				System.IO.File.Exists( Application.ExecutablePath + ".manifest" ) )
			{
				// Handle special cases where the application includes an old-style "application.exe.manifest"
				// xml file of type "win32".  We need to interpret this "win32" type as the newer "win" type.
				// The MS .NET framework doesn't do this wonderfully.

				for( int i=0; i<Controls.Count; i++ )
				{
					// Matches only controls whose direct base type is ButtonBase; types derived
					// further down are not matched.
					if( Controls[ i ].GetType().BaseType == typeof( ButtonBase ) )
					{
						( (ButtonBase)Controls[ i ] ).FlatStyle = FlatStyle.System;
					}
					RecursivelyFormatForWinXP( Controls[ i ] );
				}
			}

			// The off-screen bitmap must exist before any device event reaches DrawMotionBar;
			// panelFeedbackMeter_SizeChanged replaces it on resize.
			offScreenBmp = new Bitmap( panelFeedbackMeter.ClientSize.Width,
									   panelFeedbackMeter.ClientSize.Height );
			offScreenDC = Graphics.FromImage( offScreenBmp );

			buttonBack.Enabled = false;

			// If no device is found, only a message is shown and loading continues.
			if( Magellan.InitDevice( this.Text, (uint)this.Handle.ToInt32() ) == (int)CommonTypes.InitCode.NoDevice )
			{
				MessageBox.Show( "Error: Could not locate an installed dravaNo device.\n" +
					             "Please install your motion controller driver software\n" +
					             "before proceeding." );
			}
			Magellan.SetWindowSize( panelModel.ClientSize.Width,
				                    panelModel.ClientSize.Height );

			// The panel height is set before DemoInitOpenGL, so the context is created at the
			// final size.
			size3DWindow();

			// Fills m_uint_DC and m_uint_RC by reference. A nonzero RC turns on drawing in
			// panelModel_Paint and WndProc.
			OpenGL.WGL.DemoInitOpenGL( (uint)panelModel.Handle.ToInt32(), ref m_uint_DC, ref m_uint_RC );

			// For an unknown device type the picture boxes keep their designer images.
			loadGifAnimations();
			
			animateCount = 0;

			// The start tab's video is loaded but not played, because setAudioFile never autoplays
			// index 0.
			this.setAudioFile(0, false);

			// The evaluation dialog takes precedence; Form3Dx4 is shown only in full mode.
			if (isEvalVersion)
			{
				Form eval = new EvalStart(false);
				eval.ShowDialog();
			}
			else if( Show3Dx4 )
			{
				Form show3Dx4 = new Form3Dx4();
				show3Dx4.ShowDialog();
			}

			this.buttonNext.Focus();
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (isEvalVersion)
			{
				bool allTabsVisited = true;
				string missedTabs = "";

				Form eval;

				// Only tabs 2 through TabCount-2 are checked. With nine tabs that is indices 2 to
				// 7, so the start tab, tab 1 and the finish tab are left out.
				for (int i = 2; i < tabPageWasVisited.Length-1; i++)
				{
					if (!tabPageWasVisited[i])
					{
						if (missedTabs.Length > 0)
						{
							missedTabs += ", ";
						}

						missedTabs += tabControl1.TabPages[i].Text;
						allTabsVisited = false;
					}
				}

				// Per-user progress stays "-1" unless every checked tab was visited. The
				// constructor reads a value above 0 there as the end of evaluation mode.
				string trainerProgress = "-1";

				if (allTabsVisited)
				{
					eval = new EvalComplete();
					trainerProgress = "1";
				}
				else
				{
					eval = new EvalEnd(missedTabs);
				}

				Microsoft.Win32.RegistryKey HKCU = Microsoft.Win32.Registry.CurrentUser;
				try
				{
					// CreateSubKey opens or creates the per-user key. Any failure here is
					// swallowed, and the dialog still appears.
					Microsoft.Win32.RegistryKey key = HKCU.CreateSubKey( TRAINER_REGKEY );
					key.SetValue( TRAINER_PROGRESS_REGKEY, trainerProgress );
					key.Close();
				}
				catch
				{}
				HKCU.Close();

				// Answering Yes cancels the close and keeps the trainer open.
				if (eval.ShowDialog() == DialogResult.Yes)
				{
					e.Cancel = true;
				}
				return;
			}
			else
			{
				bool allTabsVisited = true;
				for (int i = 2; i < tabPageWasVisited.Length-1; i++)
				{
					if (!tabPageWasVisited[i])
					{
						allTabsVisited = false;
					}
				}

				Microsoft.Win32.RegistryKey HKCU = Microsoft.Win32.Registry.CurrentUser;
				Microsoft.Win32.RegistryKey key;
				object tempObj;
				string trainerProgress;

				key = HKCU.CreateSubKey( TRAINER_REGKEY );
				// A missing value becomes "", which is treated the same as progress that is not
				// complete.
				tempObj = key.GetValue( TRAINER_PROGRESS_REGKEY );
				trainerProgress = "";
				if( tempObj != null )
					trainerProgress = tempObj.ToString();

				// Once "1" has been recorded, later closes show no dialogs.
				if( trainerProgress != "1" )
				{
					if (allTabsVisited)
					{
						// Progress is written before the dialog, so it stays recorded even if the
						// user cancels the close.
						key.SetValue( TRAINER_PROGRESS_REGKEY, "1" );

						Form success = new Form3Dx6();
						if (success.ShowDialog() == DialogResult.No)
						{
							e.Cancel = true;
						}
					}
					else
					{
						// Form3Dx5 receives the pages and the visited flags. No cancels the close;
						// otherwise Form3Dx5a asks again, and No there also cancels.
						Form eval = new Form3Dx5(tabControl1.TabPages, tabPageWasVisited);

						if (eval.ShowDialog() == DialogResult.No)
						{
							e.Cancel = true;
						}
						else
						{
							eval = new Form3Dx5a();
							if (eval.ShowDialog() == DialogResult.No)
							{
								e.Cancel = true;
							}
						}
					}
				}

				key.Close();
				HKCU.Close();
			}		
		}

		/// <summary>
		/// Walks the control tree depth first, applying the same direct-base-type test as
		/// Form1_Load.
		/// </summary>
		private void RecursivelyFormatForWinXP( Control control )
		{
			for (int i = 0; i < control.Controls.Count; i++)
			{
				if( control.Controls[ i ].GetType().BaseType == typeof( ButtonBase ) )
				{
					( (ButtonBase)control.Controls[ i ] ).FlatStyle = FlatStyle.System;
				}
				if( control.Controls.Count > 0 )
				{
					RecursivelyFormatForWinXP( control.Controls[ i ] );
				}
			}
		}

		private void panelFeedbackMeter_SizeChanged(object sender, System.EventArgs e)
		{
			// Bitmap requires positive dimensions, so a zero-sized meter keeps the old buffer.
			if( panelFeedbackMeter.ClientSize.Width > 0 )
			{
				if( panelFeedbackMeter.ClientSize.Height > 0 )
				{
					offScreenDC = null;
					offScreenBmp = null;
					offScreenBmp = new Bitmap( panelFeedbackMeter.ClientSize.Width,
											   panelFeedbackMeter.ClientSize.Height );
					offScreenDC = Graphics.FromImage( offScreenBmp );
					// Invalidate leads to panelFeedbackMeter_Paint, which forces a full redraw
					// into the new buffer.
					this.panelFeedbackMeter.Invalidate(false);
				}
			}
		}

		private void pictureBoxStart_Click(object sender, System.EventArgs e)
		{
			try
			{
				axWindowsMediaPlayer1.Ctlcontrols.play();
			}
			catch( Exception )
			{

			}
		}

		/// <summary>
		/// Shared by every Detail button. The form is chosen by sender identity, and an unmatched
		/// sender shows nothing.
		/// </summary>
		private void linkDetails_LinkClicked(object sender, System.EventArgs e)
		{
			Form dialogForm = null;

			if (sender == this.buttonPanUDDetail)
			{
				dialogForm = new PanUDDetailsForm();
			}
			else if (sender == this.buttonPanLRDetail)
			{
				dialogForm = new PanLRDetailsForm();
			}
			else if (sender == this.buttonZoomDetail)
			{
				dialogForm = new ZoomDetailsForm();
			}
			else if (sender == this.buttonRotYDetail)
			{
				dialogForm = new RotYDetailsForm();
			}
			else if (sender == this.buttonRotXDetail)
			{
				dialogForm = new RotXDetailsForm();
			}
			else if (sender == this.buttonRotZDetail)
			{
				dialogForm = new RotZDetailsForm();
			}
			else if (sender == this.buttonAllActiveDetail)
			{
				dialogForm = new AllDetailsForm();
			}
			else if (sender == this.buttonFinishDetail)
			{
				dialogForm = new FinishDetailsForm();
			}
			if (dialogForm != null)
			{
				dialogForm.ShowDialog();
			}
		}

		private void menuItemModel_Click(object sender, System.EventArgs e)
		{
			if (sender == menuItemCube)
			{
				// The low 16 bits of oglDrawFlag select the model: 1 is the cube and 0 is the
				// teapot. The high bits hold draw flags and are kept, but for recordGame, whose
				// menu item is unchecked here.
				this.oglDrawFlag = ( this.oglDrawFlag & 0xffff0000 & ~(uint)OpenGL.WGL.DrawFlags.recordGame ) | 1;

				this.menuItemCube.Checked = true;
				this.menuItemTeapot.Checked = false;
				this.menuItemRecord.Checked = false;
			}
			else if (sender == this.menuItemRecord)
			{
				// Record toggles independently. Turning it on sets recordGame and deletes any
				// existing recording file at the fixed path.
				this.menuItemRecord.Checked = !this.menuItemRecord.Checked;
				if (menuItemRecord.Checked)
				{
					this.oglDrawFlag |= (uint)OpenGL.WGL.DrawFlags.recordGame;
					if (System.IO.File.Exists("c:/3dgame.bin"))
					{
						System.IO.File.Delete("c:/3dgame.bin");
					}
				}
				else
				{
					this.oglDrawFlag &= ~(uint)OpenGL.WGL.DrawFlags.recordGame;
				}
			}
			else
			{
				// Clearing the low 16 bits selects the teapot (model 0) and drops recordGame,
				// keeping the other high-bit flags.
				this.oglDrawFlag &= 0xffff0000 & ~(uint)OpenGL.WGL.DrawFlags.recordGame;
				this.menuItemCube.Checked = false;
				this.menuItemTeapot.Checked = true;
				this.menuItemRecord.Checked = false;
			}
			panelModel.Invalidate(false);
		}

		private void pictureBoxGif_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The most recently painted GIF box becomes the one OnFrameChanged advances; only
			// pictureBox1 to pictureBox6 have this handler.
			if (activePictureBox != (PictureBox)sender)
			{
				activePictureBox = (PictureBox)(sender);
			}
		}

		private void OnFrameChanged( object o, System.EventArgs e )
		{
			// Called by ImageAnimator for each frame change. With maxAnimateCount 53, calls 1 to
			// 53 each advance a frame and the 54th stops the animation.
			if (activePictureBox != null && animationEventHandler != null)
			{
				if (animateCount<maxAnimateCount)
				{
					animateCount++;
					System.Drawing.ImageAnimator.UpdateFrames( activePictureBox.Image );
					this.activePictureBox.Invalidate();
				}
				else 
				{
					System.Drawing.ImageAnimator.StopAnimate( activePictureBox.Image, animationEventHandler );
					// The handler is cleared so startAnimation does not try to stop the same
					// animation again.
					animationEventHandler = null;
				}
			}
		}
		
		private void startAnimation()
		{
			PictureBox activeBox = null;

			// The previous subscription is stopped first, so only one GIF animates at a time.
			if (animationEventHandler != null && activePictureBox != null)
			{
				System.Drawing.ImageAnimator.StopAnimate( activePictureBox.Image, animationEventHandler );
				animationEventHandler = null;
			}
			
			// A new handler is always created, even on tabs 0, 7 and 8, where nothing is animated.
			animationEventHandler = new System.EventHandler( this.OnFrameChanged );
			switch (tabControl1.SelectedIndex)
			{
				case 1 :
					activeBox = pictureBox1;
					break;
				case 2 :
					activeBox = pictureBox2;
					break;
				case 3 : 
					activeBox = pictureBox3;
					break;
				case 4 :
					activeBox = pictureBox4;
					break;
				case 5 :
					activeBox = pictureBox5;
					break;
				case 6 :
					activeBox = pictureBox6;
					break;
				case 0 :
					break;
				case 7:
					break;
				case 8:
					break;
			}
			if (activeBox != null)
			{
				System.Drawing.ImageAnimator.Animate( activeBox.Image, animationEventHandler );
			}
		}

		private void loadGifAnimations()
		{
			Magellan.DeviceType attachedDevice = Magellan.GetDeviceType();

			if( attachedDevice == Magellan.DeviceType.UnknownDevice )
				return;

			String[] deviceSpecificString =
			{
				"SpaceBall",
				"SpaceMouse",
				"CadMan",
				"Traveler",
				"SpacePilot",
			};

			// Resource names are built from the device type index, for example a device prefix
			// followed by "-PanUD.gif". pictureBox7 gets a still JPEG.
			String ressourceBaseString = "_3DDemo.DeviceGifs." + deviceSpecificString[ (int)attachedDevice ];
			this.pictureBox1.Image = new Bitmap( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( ressourceBaseString + "-PanUD.gif" ) );
			this.pictureBox2.Image = new Bitmap( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( ressourceBaseString + "-PanLR.gif" ) );
			this.pictureBox3.Image = new Bitmap( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( ressourceBaseString + "-Zoom.gif" ) );
			this.pictureBox4.Image = new Bitmap( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( ressourceBaseString + "-RotY.gif" ) );
			this.pictureBox5.Image = new Bitmap( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( ressourceBaseString + "-RotX.gif" ) );
			this.pictureBox6.Image = new Bitmap( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( ressourceBaseString + "-RotZ.gif" ) );
			this.pictureBox7.Image = new Bitmap( System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream( ressourceBaseString + "-AllActive_01.jpg" ) );
		}

		private void setAudioFile(int index, bool bAutoPlay)
		{
			string[] pageNames =
				{
					"obviRoVideo",
					"PanUD",
					"PanLR",
					"PanFB",
					"RotY",
					"RotX",
					"RotZ",
					"AllActive",
					"Finish"
				};

			// An out-of-range index returns before stopping, so current playback goes on.
			if (index < 0 || index >= pageNames.Length)
			{
				return;
			}

			// The tab index maps to a file under Media; for example, index 3 gives
			// "Media\PanFB.wav", and index 0 uses the .wmv video.
			string strFileName = "Media\\" + pageNames[index];

			if (index == 0)
			{
				strFileName += ".wmv";
			}
			else
			{
				strFileName += ".wav";
			}

			axWindowsMediaPlayer1.Ctlcontrols.stop();
			axWindowsMediaPlayer1.URL = strFileName;

			// Only indices above 0 autoplay; the start tab's video waits for the user.
			if (index > 0 & bAutoPlay)
			{
				try
				{
					axWindowsMediaPlayer1.Ctlcontrols.play();
				}
				catch( Exception )
				{
				}
			}
		}

		private void menuItemMotionBar_Click(object sender, System.EventArgs e)
		{
			this.menuItemMotionBar.Checked = !this.menuItemMotionBar.Checked;
			// The OpenGL context is closed, the panel resized and the context created again. This
			// order keeps the context matched to the new panel size. nextGameStage also calls this
			// with null arguments to hide the meter.
			OpenGL.WGL.DemoCloseOpenGL( (uint)panelModel.Handle.ToInt32(), ref m_uint_DC, ref m_uint_RC );

			size3DWindow();
			
			Magellan.SetWindowSize( panelModel.ClientSize.Width,
				                    panelModel.ClientSize.Height );
			OpenGL.WGL.DemoInitOpenGL( (uint)panelModel.Handle.ToInt32(), ref m_uint_DC, ref m_uint_RC );

			this.panelModel.Invalidate(true);
			this.setMotionBarVisibility(this.menuItemMotionBar.Checked);
		}

		private void setMotionBarVisibility(bool isVisible)
		{
			// Hiding always applies. Showing applies only when the menu item is checked and a
			// middle tab is selected; for example, true on the start tab changes nothing.
			if( !isVisible || ( isVisible && menuItemMotionBar.Checked && tabControl1.SelectedIndex > 0 && tabControl1.SelectedIndex < tabControl1.TabCount-1 ) )
			{
				this.panelFeedbackMeter.Visible = isVisible;
				this.labelPanLR.Visible = isVisible;
				this.labelPanUD.Visible = isVisible;
				this.labelZoom.Visible = isVisible;
				this.labelRotX.Visible = isVisible;
				this.labelRotY.Visible = isVisible;
				this.labelRotZ.Visible = isVisible;
			}
		}

		private void size3DWindow()
		{
			if (menuItemMotionBar.Checked)
			{
				// The panel is shorter while the motion bar is shown, which leaves room for the
				// meter and its labels.
				this.panelModel.Height = 385;
			}
			else
			{
				this.panelModel.Height = 469;
			}
		}

		private void menuItemSpeedControl_Click(object sender, System.EventArgs e)
		{
			Form speedControl = new SpeedControlForm();
			speedControl.ShowDialog();
		}

		private void menuItemMotionHints_Click(object sender, System.EventArgs e)
		{
			this.menuItemMotionHints.Checked = !this.menuItemMotionHints.Checked;
		}

		private void buttonPlayGame_Click(object sender, System.EventArgs e)
		{
			// The stage is reset to 0 so nextGameStage always begins the game at stage 1.
			this.gameStage = 0;
			nextGameStage();
		}

		private void nextGameStage()
		{
			// Re-entry guard: a hit reported while a game dialog is open must not advance the
			// stage twice.
			if( this.gameDlgIsVisible )
				return;
			this.gameDlgIsVisible = true;
			this.gameStage ++;

			Form gameDialog = null;
			DateTime now = DateTime.Now;
			// Elapsed time since gameStartTime, which is set at the end of the previous call. For
			// example, a start at 12 s and a hit at 54 s adds 42 s.
			TimeSpan playTime = new TimeSpan( now.Ticks - gameStartTime.Ticks );
			axWindowsMediaPlayer1.Ctlcontrols.stop();
			axWindowsMediaPlayer1.URL = null;

			switch( this.gameStage )
			{
				// Stage 1 resets the view and the total time, and hides the motion bar if it is
				// shown.
				case 1:
					gameDialog = new GameStartForm();
					Magellan.ResetView();
					this.gameTotalTime = new TimeSpan( 0 );
					axWindowsMediaPlayer1.URL = "MediaFiles/Xylophone.wav";
					if( menuItemMotionBar.Checked )
					{
						menuItemMotionBar_Click( null, null );
					}
					break;
				case 2:
				case 3:
					this.gameTotalTime = this.gameTotalTime.Add( playTime );
					gameStageDoneForm tempDlg = new gameStageDoneForm();
					// Stages 2 and 3 pass 0 and 1 to the dialog, together with the running total.
					tempDlg.SetGameState( gameStage - 2, this.gameTotalTime );
					axWindowsMediaPlayer1.URL = "MediaFiles/Gong.wav";
					gameDialog = tempDlg;
					Magellan.ResetView();
					System.Threading.Thread.Sleep( 700 );
					break;
				case 4:
					this.gameTotalTime = this.gameTotalTime.Add( playTime );
					gameOverForm tempDlg2 = new gameOverForm();
					tempDlg2.SetGameState( this.gameTotalTime, ref axWindowsMediaPlayer1 );
					gameDialog = tempDlg2;
					// Stage 4 ends the game by returning the stage to 0, so the ghost flag and the
					// go picture turn off below.
					gameStage = 0;
					System.Threading.Thread.Sleep( 700 );
					break;
			}

			if( gameDialog != null )
			{
				// Only stages that set a sound file play it before their dialog.
				if( axWindowsMediaPlayer1.URL.Length > 1 )
				{
					axWindowsMediaPlayer1.Ctlcontrols.play();
				}
				gameDialog.ShowDialog();
				this.setOglGhostFlag( false );
				Refresh();
				axWindowsMediaPlayer1.Ctlcontrols.stop();
				System.Threading.Thread.Sleep( 700 );
			}

			setOglGhostFlag(true);
			// Shows the motion path for the new stage, using the same size, frame and flags as
			// OpenGLDraw.
			OpenGL.WGL.ShowMotionPath(	panelModel.ClientSize.Width,
										panelModel.ClientSize.Height,
										m_uint_DC,
										Magellan.mathFrame,
										oglDrawFlag,
										gameStage);

			if( gameStage != 0 )
			{
				pictureBoxGameGo.Visible = true;
				pictureBoxGameGo.Refresh();
				System.Threading.Thread.Sleep( 200 );
			}

			// The narration for the tab is loaded back but left stopped.
			axWindowsMediaPlayer1.URL = "MediaFiles/AllActive.wav";
            axWindowsMediaPlayer1.Ctlcontrols.stop();

			// The timer restarts only after all dialogs and pauses, so the time spent in them is
			// not counted.
			gameStartTime = DateTime.Now;
			this.gameDlgIsVisible = false;
		}

		private void menuItemGameMode_Click(object sender, System.EventArgs e)
		{
			this.menuItemGameMode.Checked = !this.menuItemGameMode.Checked;
			// The ghost follows the menu state. buttonPlayGame is shown only while game mode is
			// on.
			setOglGhostFlag(this.menuItemGameMode.Checked);
			this.buttonPlayGame.Visible = this.menuItemGameMode.Checked;
			panelModel.Invalidate(false);
		}

		private void buttonGameStop_Click(object sender, System.EventArgs e)
		{
			// Stops the game without a dialog; the next hit cannot advance it, because
			// setOglGhostFlag needs a stage of 1 to 3.
			gameStage = 0;
			pictureBoxGameGo.Visible = false;
			setOglGhostFlag(false);
			Refresh();
		}

		/// <summary>
		/// Value and key names shared by the constructor and Form1_Closing.
		/// </summary>
		private const string TRAINER_PROGRESS_REGKEY = "Progress";
		private const string TRAINER_REGKEY = "Software\\dravaNo\\lanvaVel";

		public bool Show3Dx4;

		private Bitmap offScreenBmp;
		private Graphics offScreenDC;
		/// <summary>
		/// Throttle counter for DrawMotionBar; setting it to 50 forces the next draw.
		/// </summary>
		private int motionBarCount;
		/// <summary>
		/// One flag per tab, set on arrival at the start and finish tabs or on first movement at
		/// the others.
		/// </summary>
		private bool[] tabPageWasVisited;
		private bool controllerWasMoved;

		/// <summary>
		/// The last device event, written in WndProc and read by DrawMotionBar.
		/// </summary>
		private Magellan.MagellanEvent magellanEvent;
		/// <summary>
		/// Device and rendering context handles from DemoInitOpenGL. oglDrawFlag holds the model in
		/// its low 16 bits and draw flags above them.
		/// </summary>
		private uint m_uint_DC, m_uint_RC, oglDrawFlag;

		/// <summary>
		/// 0 while idle, 1 to 3 during play; 4 is reached only inside nextGameStage before it is
		/// reset to 0.
		/// </summary>
		private int gameStage;
		private TimeSpan gameTotalTime;
		private DateTime gameStartTime;
		bool gameDlgIsVisible;

		private PictureBox activePictureBox;
		private int animateCount;
		/// <summary>
		/// Frame budget per tab, set in tabControl1_SelectedIndexChanged.
		/// </summary>
		private int maxAnimateCount;

		private int badMotionTotalCnt;
		/// <summary>
		/// Per-axis counts of strokes on other axes, used to choose the image of the offending
		/// axis.
		/// </summary>
		private int[] badMotionCounts;

		private bool isErrorDlgVisible;
		private bool isEvalVersion;

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label labelRotX;
		private System.Windows.Forms.Label labelPanUD;
		private System.Windows.Forms.Label labelRotY;
		private System.Windows.Forms.Label labelZoom;
		private System.Windows.Forms.Label labelPanLR;
		private System.Windows.Forms.Label labelRotZ;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.Button buttonBack;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.MenuItem menuItemReset;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.PictureBox pictureBox5;
		private System.Windows.Forms.PictureBox pictureBox6;
		private System.Windows.Forms.PictureBox pictureBox7;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemCube;
		private System.Windows.Forms.MenuItem menuItemTeapot;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox pictureBox8;
		private System.Windows.Forms.PictureBox pictureBox9;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItemMotionBar;
		private System.Windows.Forms.PictureBox pictureBox11;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemSpeedControl;
		private System.Windows.Forms.PictureBox pictureBox13;
		private System.Windows.Forms.PictureBox pictureBox14;
		private System.Windows.Forms.PictureBox pictureBox15;
		private System.Windows.Forms.PictureBox pictureBox16;
		private System.Windows.Forms.PictureBox pictureBox17;
		private System.Windows.Forms.PictureBox pictureBox18;
		private System.Windows.Forms.Button buttonPanUDDetail;
		private System.Windows.Forms.Button buttonPanLRDetail;
		private System.Windows.Forms.Button buttonZoomDetail;
		private System.Windows.Forms.Button buttonRotYDetail;
		private System.Windows.Forms.Button buttonRotXDetail;
		private System.Windows.Forms.Button buttonRotZDetail;
		private System.Windows.Forms.Button buttonAllActiveDetail;
		private System.Windows.Forms.Button buttonFinishDetail;
		private System.Windows.Forms.MenuItem menuItemMotionHints;
		private System.Windows.Forms.Panel panelModel;
		private System.Windows.Forms.Panel panelFeedbackMeter;
		private System.Windows.Forms.Button buttonPanUDRepeat;
		private System.Windows.Forms.Button buttonPanLRRepeat;
		private System.Windows.Forms.Button buttonZoomRepeat;
		private System.Windows.Forms.Button buttonRotYRepeat;
		private System.Windows.Forms.Button buttonRotXRepeat;
		private System.Windows.Forms.Button buttonRotZRepeat;
		private System.Windows.Forms.Button buttonAllActiveRepeat;
		private System.Windows.Forms.MenuItem menuItemRecord;
		private System.Windows.Forms.Button buttonPlayGame;
		private System.Windows.Forms.TabPage tabPageAllActive;
		private System.Windows.Forms.MenuItem menuItemGameMode;
		private System.Windows.Forms.TabPage tabPagePanUD;
		private System.Windows.Forms.TabPage tabPagePanLR;
		private System.Windows.Forms.TabPage tabPageZoom;
		private System.Windows.Forms.TabPage tabPageStart;
		private System.Windows.Forms.TabPage tabPageRotY;
		private System.Windows.Forms.TabPage tabPageRotX;
		private System.Windows.Forms.TabPage tabPageRotZ;
		private System.Windows.Forms.TabPage tabPageFinish;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button buttonGameStop;
		private System.Windows.Forms.PictureBox pictureBoxGameGo;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItemLangEnglish;
		private System.Windows.Forms.MenuItem menuItemLangFrench;
		private System.Windows.Forms.MenuItem menuItemLangGerman;
		private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;

		/// <summary>
		/// Non-null while a GIF is subscribed to ImageAnimator; startAnimation and OnFrameChanged
		/// clear it when they stop the animation.
		/// </summary>
		System.EventHandler animationEventHandler;
	}
}
