/*
 * Shows three add buttons beneath a centered caption on a thin separator line, and turns each
 * button's click into its own public event. The constructor first runs the designer setup. It then
 * replaces the designer captions with strings from EmbeddedResources, sizes the caption and
 * buttons to their measured text, and centers them horizontally. Each click passes from a private
 * handler to a protected virtual On method, which raises the matching event, so a subclass can
 * intercept it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
	/// <summary>
	/// A user control that contains UI elements for adding macro actions.
	/// </summary>
	public class MacroSequenceMenu : UserControl
	{
		#region Designer Fields

		System.ComponentModel.IContainer components;

		FlatButton addCommandButton;
		FlatButton addDelayButton;
		FlatButton addTextButton;
		NoPaddingLabel addAStepLabel;
		Label menuSeparator;

		#endregion

		/// <summary>
		/// Initializes a new instance of <see cref="MacroSequenceMenu" />.
		/// </summary>
		public MacroSequenceMenu()
		{
			// Creates every child control, so it must run before any of the sizing below touches
			// them.
			InitializeComponent();

			SetStyle( ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true );

			SuspendLayout();


			// Initial text
			addAStepLabel.Text = EmbeddedResources.GetString( "AddAStep" );

			// Initial positionings
			addAStepLabel.Width = addAStepLabel.MeasureText().Width + 20;
			// Centers the caption over the separator. With the designer sizes, a 338-wide
			// separator at 0 and an 80-wide caption give 0 + (338 - 80 + 1) / 2 = 129. The caption
			// spans y 5 to 19 and shares the menu's background color, so it covers the separator
			// line at y 13 where they overlap.
			addAStepLabel.Location = new Point( menuSeparator.Left + ( menuSeparator.Width - addAStepLabel.Width + 1 ) / 2, addAStepLabel.Location.Y );

			addCommandButton.Text = EmbeddedResources.GetString( "AddCommand" );
			// The extra 18 pixels leave room for the icon and its 5-pixel right margin beside the
			// text.
			addCommandButton.Width = addCommandButton.MeasureText().Width + 18;

			addDelayButton.Text = EmbeddedResources.GetString( "AddDelay" );
			addDelayButton.Width = addDelayButton.MeasureText().Width + 18;

			addTextButton.Text = EmbeddedResources.GetString( "AddText" );
			addTextButton.Width = addTextButton.MeasureText().Width + 18;

			const int gap = 20;
			int totalWidth = addCommandButton.Width + gap + addDelayButton.Width + gap + addTextButton.Width;
			// Adding 1 before halving rounds up an odd remainder. With the designer widths 68, 68
			// and 63, the total is 239, giving (338 - 239 + 1) / 2 = 50.
			int currentX = ( Width - totalWidth + 1 ) / 2;

			addCommandButton.Location = new Point( currentX, addCommandButton.Location.Y );
			currentX += addCommandButton.Width + gap;

			// The final order on screen is command, text, delay, whatever positions the designer
			// assigned.
			addTextButton.Location = new Point( currentX, addTextButton.Location.Y );
			currentX += addTextButton.Width + gap;

			addDelayButton.Location = new Point( currentX, addDelayButton.Location.Y );


			ResumeLayout( false );
		}

		#region Event Declarations

		/// <summary>
		/// Occurs when the add command button is clicked.
		/// </summary>
		[Category( "Behavior" )]
		[Description( "Occurs when the add command button is clicked." )]
		public event EventHandler AddCommandClick;

		/// <summary>
		/// Occurs when the add delay button is clicked.
		/// </summary>
		[Category( "Behavior" )]
		[Description( "Occurs when the add delay button is clicked." )]
		public event EventHandler AddDelayClick;

		/// <summary>
		/// Occurs when the add text button is clicked.
		/// </summary>
		[Category( "Behavior" )]
		[Description( "Occurs when the add text button is clicked." )]
		public event EventHandler AddTextClick;

		#endregion

		#region Protected Event Methods

		/// <summary>
		/// Raises the <see cref="AddCommandClick" /> event.
		/// </summary>
		protected virtual void OnAddCommand( EventArgs e )
		{
			// The event is null when no handler is attached, so it is raised only when one exists.
			if ( AddCommandClick != null )
			{
				AddCommandClick( this, e );
			}
		}

		/// <summary>
		/// Raises the <see cref="AddDelayClick" /> event.
		/// </summary>
		protected virtual void OnAddDelay( EventArgs e )
		{
			if ( AddDelayClick != null )
			{
				AddDelayClick( this, e );
			}
		}

		/// <summary>
		/// Raises the <see cref="AddTextClick" /> event.
		/// </summary>
		protected virtual void OnAddText( EventArgs e )
		{
			if ( AddTextClick != null )
			{
				AddTextClick( this, e );
			}
		}

		#endregion

		#region Helper Code

		/// <summary>
		/// Handles the addCommand.Click event.
		/// </summary>
		void AddCommandButton_Click( object sender, EventArgs e )
		{
			OnAddCommand( e );
		}

		/// <summary>
		/// Handles the addDelay.Click event.
		/// </summary>
		void AddDelayButton_Click( object sender, EventArgs e )
		{
			OnAddDelay( e );
		}

		/// <summary>
		/// Handles the addText.Click event.
		/// </summary>
		void AddTextButton_Click( object sender, EventArgs e )
		{
			OnAddText( e );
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
			menuSeparator = new Label();
			addAStepLabel = new NoPaddingLabel();
			addCommandButton = new FlatButton();
			addDelayButton = new FlatButton();
			addTextButton = new FlatButton();

			SuspendLayout();

			// 
			// menuSeparator
			// 
			menuSeparator.BackColor = Color.FromArgb( 217, 217, 217 );
			menuSeparator.Location = new Point( 0, 13 );
			menuSeparator.Name = "menuSeparator";
			menuSeparator.Size = new Size( 338, 1 );
			menuSeparator.TabIndex = 1;

			// 
			// addAStepLabel
			// 
			addAStepLabel.BackColor = Color.FromArgb( 250, 250, 250 );
			addAStepLabel.Font = new Font( "Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel,  (byte) 0 );
			addAStepLabel.ForeColor = Color.FromArgb( 190, 190, 190 );
			addAStepLabel.Location = new Point( 129, 5 );
			addAStepLabel.MouseOverForeColor = Color.Empty;
			addAStepLabel.Name = "addAStepLabel";
			addAStepLabel.Size = new Size( 80, 14 );
			addAStepLabel.TabIndex = 0;
			addAStepLabel.Text = "Add a Step";
			addAStepLabel.TextAlign = ContentAlignment.MiddleCenter;

			// 
			// addCommandButton
			// 
			addCommandButton.BackColor = Color.FromArgb( 250, 250, 250 );
			addCommandButton.FlatAppearance.BorderSize = 0;
			addCommandButton.FlatAppearance.MouseOverForeColor = Color.Black;
			addCommandButton.FlatAppearance.MouseOverImage = Resource.icon_command_hover;
			addCommandButton.Font = new Font( "Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel );
			addCommandButton.ForeColor = Color.Gray;
			addCommandButton.Image = Resource.icon_command;
			addCommandButton.ImageMargin = new Padding( 0, 0, 5, 0 );
			addCommandButton.Location = new Point( 50, 28 );
			addCommandButton.Name = "addCommandButton";
			addCommandButton.Padding = new Padding( 0 );
			addCommandButton.Size = new Size( 68, 15 );
			addCommandButton.TabIndex = 0;
			addCommandButton.Text = "Command";
			addCommandButton.TextAlign = ContentAlignment.MiddleLeft;
			addCommandButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			addCommandButton.UseVisualStyleBackColor = false;
			addCommandButton.Click += AddCommandButton_Click;

			// 
			// addDelayButton
			// 
			addDelayButton.BackColor = Color.FromArgb( 250, 250, 250 );
			addDelayButton.FlatAppearance.BorderSize = 0;
			addDelayButton.FlatAppearance.MouseOverForeColor = Color.Black;
			addDelayButton.FlatAppearance.MouseOverImage = Resource.icon_clock_hover;
			addDelayButton.Font = new Font( "Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel );
			addDelayButton.ForeColor = Color.Gray;
			addDelayButton.Image = Resource.icon_clock;
			addDelayButton.ImageMargin = new Padding( 0, 0, 5, 0 );
			addDelayButton.Location = new Point( 215, 28 );
			addDelayButton.Name = "addDelayButton";
			addDelayButton.Padding = new Padding( 0 );
			addDelayButton.Size = new Size( 68, 15 );
			addDelayButton.TabIndex = 0;
			addDelayButton.Text = "Delay";
			addDelayButton.TextAlign = ContentAlignment.MiddleLeft;
			addDelayButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			addDelayButton.UseVisualStyleBackColor = false;
			addDelayButton.Click += AddDelayButton_Click;

			// 
			// addTextButton
			// 
			addTextButton.BackColor = Color.FromArgb( 250, 250, 250 );
			addTextButton.FlatAppearance.BorderSize = 0;
			addTextButton.FlatAppearance.MouseOverForeColor = Color.Black;
			addTextButton.FlatAppearance.MouseOverImage = Resource.icon_text_hover;
			addTextButton.Font = new Font( "Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel );
			addTextButton.ForeColor = Color.Gray;
			addTextButton.Image = Resource.icon_text;
			addTextButton.ImageMargin = new Padding( 0, 0, 5, 0 );
			addTextButton.Location = new Point( 139, 28 );
			addTextButton.Margin = new Padding( 0 );
			addTextButton.Name = "addTextButton";
			addTextButton.Padding = new Padding( 0 );
			addTextButton.Size = new Size( 63, 15 );
			addTextButton.TabIndex = 0;
			addTextButton.Text = "Text";
			addTextButton.TextAlign = ContentAlignment.MiddleLeft;
			addTextButton.TextImageRelation = TextImageRelation.ImageBeforeText;
			addTextButton.UseVisualStyleBackColor = false;
			addTextButton.Click += AddTextButton_Click;

			// 
			// MacroSequenceMenu
			// 
			BackColor = Color.FromArgb( 250, 250, 250 );
			Controls.Add( addAStepLabel );
			Controls.Add( menuSeparator );
			Controls.Add( addCommandButton );
			Controls.Add( addDelayButton );
			Controls.Add( addTextButton );
			Font = new Font( "Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel );
			ForeColor = Color.Gray;
			Name = "MacroSequenceMenu";
			Size = new Size( 338, 43 );

			ResumeLayout( false );

		}

		#endregion
	}
}
