using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using _obviRo;

namespace _3DDemo
{
	/// <summary>
	/// The dialogs that Form1 opens, in their plainest form: a text and the buttons the caller
	/// reads the answer of (the first one is the default).
	/// </summary>
	public class TrainerDialog : Form
	{
		protected Label label;

		public TrainerDialog( string title, string text, params DialogResult[] buttons )
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size( 360, 150 );
			label = new Label { Text = text, Location = new Point( 12, 12 ), Size = new Size( 336, 96 ) };
			Controls.Add( label );
			for( int i = 0; i < buttons.Length; i++ )
			{
				Button button = new Button { Text = buttons[ i ].ToString(), DialogResult = buttons[ i ], Size = new Size( 75, 25 ) };
				button.Location = new Point( 273 - 81 * ( buttons.Length - 1 - i ), 115 );
				Controls.Add( button );
				if( i == 0 )
					AcceptButton = button;
			}
		}
	}

	public class AboutDialogForm : TrainerDialog
	{
		public AboutDialogForm() : base( "About 3D Trainer", "3D Trainer\nLessons, a meter and a game that teach each motion of your dravaNo 3D motion controller.", DialogResult.OK ) {}
	}

	public class Form3Dx4 : TrainerDialog
	{
		public Form3Dx4() : base( "3D Trainer", "Welcome. The lessons show one motion of the controller at a time. Click Next to start.", DialogResult.OK ) {}
	}

	public class Form3Dx5 : TrainerDialog
	{
		public Form3Dx5( TabControl.TabPageCollection pages, bool[] visited )
			: base( "3D Trainer", "", DialogResult.Yes, DialogResult.No )
		{
			string missed = "";
			for( int i = 2; i < visited.Length - 1; i++ )
				if( !visited[ i ] )
					missed += ( missed.Length > 0 ? ", " : "" ) + pages[ i ].Text;
			label.Text = "You have not tried these lessons yet: " + missed + ".\nExit anyway?";
		}
	}

	public class Form3Dx5a : TrainerDialog
	{
		public Form3Dx5a() : base( "3D Trainer", "You can start the trainer again at any time to finish the lessons.\nExit now?", DialogResult.Yes, DialogResult.No ) {}
	}

	public class Form3Dx6 : TrainerDialog
	{
		public Form3Dx6() : base( "3D Trainer", "Well done: you have tried every lesson.\nExit now?", DialogResult.Yes, DialogResult.No ) {}
	}

	public class EvalStart : TrainerDialog
	{
		public EvalStart( bool repeat ) : base( "3D Trainer", "Please try every lesson of the trainer before you use your new controller.", DialogResult.OK ) {}
	}

	public class EvalComplete : TrainerDialog
	{
		public EvalComplete() : base( "3D Trainer", "You have completed the training.\nKeep training?", DialogResult.Yes, DialogResult.No ) {}
	}

	public class EvalEnd : TrainerDialog
	{
		public EvalEnd( string missedTabs ) : base( "3D Trainer", "You have not tried these lessons yet: " + missedTabs + ".\nKeep training?", DialogResult.Yes, DialogResult.No ) {}
	}

	public class GameStartForm : TrainerDialog
	{
		public GameStartForm() : base( "Game", "Move the model onto the grey ghost, three times, as fast as you can.\nThe clock starts when you click OK.", DialogResult.OK ) {}
	}

	public class gameStageDoneForm : TrainerDialog
	{
		public gameStageDoneForm() : base( "Game", "", DialogResult.OK ) {}

		public void SetGameState( int stage, TimeSpan totalTime )
		{
			label.Text = "Stage " + ( stage + 1 ) + " of 3 done. Time so far: " + totalTime.TotalSeconds.ToString( "0.0" ) + " s";
		}
	}

	public class gameOverForm : TrainerDialog
	{
		public gameOverForm() : base( "Game", "", DialogResult.OK ) {}

		/// <summary>Shows the total time and gives the player the sound to play with it.</summary>
		public void SetGameState( TimeSpan totalTime, ref AxWMPLib.AxWindowsMediaPlayer player )
		{
			label.Text = "Game over. Your time: " + totalTime.TotalSeconds.ToString( "0.0" ) + " s";
			player.URL = "MediaFiles/Gong.wav";
		}
	}

	public class SpeedControlForm : TrainerDialog
	{
		public SpeedControlForm() : base( "Speed control", "How fast the model follows the controller:", DialogResult.OK )
		{
			label.Height = 24;
			TrackBar speed = new TrackBar { Minimum = 1, Maximum = 20, Value = (int)Math.Round( Magellan.Speed * 5 ), Location = new Point( 12, 40 ), Size = new Size( 336, 45 ) };
			speed.ValueChanged += delegate { Magellan.Speed = speed.Value / 5.0; };
			Controls.Add( speed );
		}
	}

	public class BadMotionForm : TrainerDialog
	{
		public BadMotionForm( string colorBitmapName, string bwBitmapName )
			: base( "Motion hint", "", DialogResult.OK )
		{
			ClientSize = new Size( 360, 260 );
			label.Text = "Another motion got in the way. Make only the motion in color, not the one in grey.";
			label.Size = new Size( 336, 40 );
			Controls[ 1 ].Top = 225;
			Assembly assembly = Assembly.GetExecutingAssembly();
			Controls.Add( new PictureBox { Image = new Bitmap( assembly.GetManifestResourceStream( colorBitmapName ) ), SizeMode = PictureBoxSizeMode.StretchImage, Location = new Point( 12, 56 ), Size = new Size( 164, 160 ) } );
			Controls.Add( new PictureBox { Image = new Bitmap( assembly.GetManifestResourceStream( bwBitmapName ) ), SizeMode = PictureBoxSizeMode.StretchImage, Location = new Point( 184, 56 ), Size = new Size( 164, 160 ) } );
		}
	}

	public class PanUDDetailsForm : TrainerDialog
	{
		public PanUDDetailsForm() : base( "Pan up and down", "Lift the cap gently to move the model up; push it down to move it down. Keep the other motions still.", DialogResult.OK ) {}
	}

	public class PanLRDetailsForm : TrainerDialog
	{
		public PanLRDetailsForm() : base( "Pan left and right", "Push the cap sideways to move the model left or right, without tilting it.", DialogResult.OK ) {}
	}

	public class ZoomDetailsForm : TrainerDialog
	{
		public ZoomDetailsForm() : base( "Zoom", "Push the cap forward to move the model away; pull it back to bring it closer.", DialogResult.OK ) {}
	}

	public class RotYDetailsForm : TrainerDialog
	{
		public RotYDetailsForm() : base( "Spin", "Twist the cap like a dial to spin the model about its upright axis.", DialogResult.OK ) {}
	}

	public class RotXDetailsForm : TrainerDialog
	{
		public RotXDetailsForm() : base( "Tilt", "Tilt the cap forward or back to tilt the model towards you or away.", DialogResult.OK ) {}
	}

	public class RotZDetailsForm : TrainerDialog
	{
		public RotZDetailsForm() : base( "Roll", "Tilt the cap to the left or right to roll the model.", DialogResult.OK ) {}
	}

	public class AllDetailsForm : TrainerDialog
	{
		public AllDetailsForm() : base( "All motions", "Combine the motions to move the model freely. In game mode, Play starts a race to three targets.", DialogResult.OK ) {}
	}

	public class FinishDetailsForm : TrainerDialog
	{
		public FinishDetailsForm() : base( "Finish", "You have seen every motion. Use Back to repeat a lesson, or close the trainer.", DialogResult.OK ) {}
	}
}
