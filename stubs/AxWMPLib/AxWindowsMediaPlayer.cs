// Stand-in for the media player ActiveX control (AxWMPLib.AxWindowsMediaPlayer) of 006_3DDemo.
// It plays nothing: play() looks up the file of URL (relative to the working folder) and shows
// in its status (and on its face) what it would play, or that the file is missing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxWMPLib
{
	public class AxWindowsMediaPlayer : Control, ISupportInitialize
	{
		string url = "";

		public AxWindowsMediaPlayer()
		{
			Ctlcontrols = new PlayerControls(this);
			BackColor = Color.Black;
			ForeColor = Color.White;
		}

		public AxHost.State OcxState { get; set; }
		public PlayerControls Ctlcontrols { get; }
		public string status { get; internal set; } = "";

		public string URL
		{
			get { return url; }
			set { url = value ?? ""; status = ""; Invalidate(); }
		}

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawString(status + " " + url, Font, Brushes.White, 4, 4);
		}
	}

	public class PlayerControls
	{
		readonly AxWindowsMediaPlayer player;

		internal PlayerControls(AxWindowsMediaPlayer player) { this.player = player; }

		public double currentPosition { get; set; }

		public void play()
		{
			player.status = File.Exists(player.URL.Replace('\\', '/')) ? "Playing" : "Media file not found";
			player.Invalidate();
		}

		public void stop()
		{
			player.status = "Stopped";
			currentPosition = 0;
			player.Invalidate();
		}
	}
}
