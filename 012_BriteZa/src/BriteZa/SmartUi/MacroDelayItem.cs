using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
	/// <summary>
	/// A list-view item containing a timing-delay.
	/// </summary>
	public class MacroDelayItem : MacroSequenceItem
	{
		/// <summary>
		/// Backing field for the <see cref="Delay" /> property.
		/// </summary>
		int delay;

		#region Designer Fields

		System.ComponentModel.IContainer components;

		FlatTextBox timingTextBox;
		NoPaddingLabel unitsLabel;

		#endregion

		/// <summary>
		/// Initializes a new instance of <see cref="MacroDelayItem" />.
		/// </summary>
		public MacroDelayItem()
		{
			InitializeComponent();

			SuspendLayout();

			// Setting the base image shows the clock icon in place of a sequence number. The list
			// view never numbers delay items, so the icon stays.
			base.Image = Resource.icon_clock;

			ResumeLayout( false );
		}

		/// <summary>
		/// Gets or sets the delay value represented by this list-view item.
		/// </summary>
		public int Delay
		{
			get { return delay; }
			set
			{
				// The text box is rewritten on every set. That raises TextChanged once more, with
				// a value already in range.
				delay = value;
				timingTextBox.Text = delay.ToString();
			}
		}

		#region Hidden Properties

		/// <summary>
		/// Hidden.
		/// </summary>
		public new string SequenceNumber
		{
			get { return base.SequenceNumber; }
		}

		/// <summary>
		/// Hidden.
		/// </summary>
		public new Image Image
		{
			get { return base.Image; }
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Handles the timingTextBox.TextChanged event.
		/// </summary>
		void TimingTextBox_TextChanged( object sender, EventArgs e )
		{
			// Empty text leaves the last delay unchanged. The Leave handler turns it into 1.
			if ( !String.IsNullOrEmpty( timingTextBox.Text ) )
			{
				try
				{
					// Parse throws on anything that isn't an Int32, such as pasted letters, and
					// the catch writes back the last good value. MaxLength 5 allows up to 99999,
					// which is clamped to 60000.
					delay = Int32.Parse( timingTextBox.Text );

					if ( delay < 1 )
					{
						Delay = 1;
					}
					else if ( delay > 60000 )
					{
						Delay = 60000;
					}
				}
				catch
				{
					timingTextBox.Text = delay.ToString();
				}
			}
		}

		/// <summary>
		/// Handles the timingTextBox.KeyDown event.
		/// </summary>
		void TimingTextBox_KeyDown( object sender, KeyEventArgs e )
		{
			// Every key pressed with Shift as the only modifier is dropped, so shifted digit keys
			// can't enter symbols.
			if ( Control.ModifierKeys == Keys.Shift )
			{
				e.SuppressKeyPress = true;
				return;
			}

			// Passes Insert, Delete, Help, top-row digits, keypad digits, End, Home, the arrows
			// and Backspace.
			if ( ( e.KeyCode >= Keys.Insert && e.KeyCode <= Keys.D9 ) || ( e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9 ) || ( e.KeyCode >= Keys.End && e.KeyCode <= Keys.Down ) || e.KeyCode == Keys.Back )
			{
				return;
			}
			else
			{
				e.SuppressKeyPress = true;
				return;
			}
		}

		/// <summary>
		/// Handles the timingTextBox.Leave event.
		/// </summary>
		void TimingTextBox_Leave( object sender, EventArgs e )
		{
			if ( String.IsNullOrEmpty( timingTextBox.Text ) )
			{
				Delay = 1;
			}
		}

		/// <summary>
		/// Handles the events of several child controls that should act like they aren'
		/// separate controls.
		/// </summary>
		void ChildControl_MouseEnter( object sender, EventArgs e )
		{
			OnMouseEnter( e );
		}

		/// <summary>
		/// Handles the events of several child controls that should act like they aren'
		/// separate controls.
		/// </summary>
		void ChildControl_MouseLeave( object sender, EventArgs e )
		{
			OnMouseLeave( e );
		}

		#endregion

		#region Base Class Overrides

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Designer Code

		void InitializeComponent()
		{
			timingTextBox = new FlatTextBox();
			unitsLabel = new NoPaddingLabel();

			SuspendLayout();

			// 
			// timingTextBox
			// 
			timingTextBox.BackColor = Color.White;
			timingTextBox.BorderColor = Color.FromArgb( 217, 217, 217 );
			timingTextBox.Font = new Font( "Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel );
			timingTextBox.ForeColor = Color.Black;
			timingTextBox.Location = new Point( 37, 5 );
			timingTextBox.MaxLength = 5;
			timingTextBox.Name = "timingTextBox";
			timingTextBox.Padding = new Padding( 5, 7, 0, 7 );
			timingTextBox.Size = new Size( 64, 28 );
			timingTextBox.TabIndex = 3;
			timingTextBox.Text = "60000";
			timingTextBox.MouseEnter += ChildControl_MouseEnter;
			timingTextBox.MouseLeave += ChildControl_MouseLeave;
			timingTextBox.TextChanged += TimingTextBox_TextChanged;
			timingTextBox.KeyDown += TimingTextBox_KeyDown;
			timingTextBox.Leave += TimingTextBox_Leave;

			// 
			// unitsLabel
			// 
			unitsLabel.BackColor = Color.White;
			unitsLabel.Font = new Font( "Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel );
			unitsLabel.ForeColor = Color.Gray;
			unitsLabel.Location = new Point( 80, 10 );
			unitsLabel.MouseOverForeColor = Color.Empty;
			unitsLabel.Name = "unitsLabel";
			unitsLabel.Size = new Size( 15, 18 );
			unitsLabel.TabIndex = 4;
			unitsLabel.Text = "ms";
			unitsLabel.Enter += ChildControl_MouseEnter;
			unitsLabel.Leave += ChildControl_MouseLeave;

			// 
			// MacroDelayItem
			// 
			AutoScaleDimensions = new SizeF( 9F, 19F );
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add( unitsLabel );
			Controls.Add( timingTextBox );
			Name = "MacroDelayItem";
			Controls.SetChildIndex( timingTextBox, 0 );
			Controls.SetChildIndex( unitsLabel, 0 );

			ResumeLayout( false );
		}

		#endregion
	}
}
