using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using BriteZa;

namespace BriteZa.SmartUi
{
	/// <summary>
	/// A list-view item containing a command that can be removed from the list.
	/// </summary>
	public class MacroSequenceItem : ControlListViewItem
	{
		#region Designer Fields

		System.ComponentModel.IContainer components;

		FlatButton dragButton;
		FlatButton xButton;

		PictureBoxEx sequenceImage;
		NoPaddingLabel sequenceNumber;

		#endregion

		/// <summary>
		/// The cursor shown while this item is being dragged.
		/// </summary>
		Cursor dragCursor;

		/// <summary>
		/// The UI for this list item uses a text label, and we want to make sure that
		/// the user's cursor isn't actually over that label element, if the mouse is
		/// held down for an extended period, and with the y-position changing enough
		/// to allow a drag operation to start.  If the user is dragging (or wants to
		/// drag) an item in the list, then the application should act according to
		/// where the list-item element is, and where the user's cursor is, irrestective
		/// of whether the label element is actually directly under the cursor position
		/// or not.
		/// </summary>
		Rectangle dragDeadBand = Rectangle.Empty;

		/// <summary>
		/// Initializes a new instance of <see cref="MacroSequenceItem" />.
		/// </summary>
		protected MacroSequenceItem()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets a value indicating whether this item can be deleted from the list.
		/// </summary>
		[DefaultValue( true )]
		public bool AllowDelete
		{
			// There is no separate field; the delete button's enabled state is the setting.
			get { return xButton.Enabled; }
			set { xButton.Enabled = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this list item can be dragged around
		/// inside the list.
		/// </summary>
		[DefaultValue( true )]
		public bool AllowDrag
		{
			get { return dragButton.Enabled; }
			set
			{
				// OnQueryContinueDrag also checks this state, so it cancels a drag already under
				// way.
				dragButton.Enabled = value;

				if ( value )
				{
					Cursor = Cursors.SizeAll;
				}
				else
				{
					Cursor = Cursors.Default;
				}
			}
		}

		#region Public Properties

		/// <summary>
		/// Gets or sets the image for the command's sequence number.
		/// </summary>
		public new Image Image
		{
			get { return sequenceImage.Image; }
			set
			{
				sequenceImage.Image = value;

				// A null image leaves both visibilities as they were. Whichever of Image or
				// SequenceNumber was last set to a non-empty value is the one shown.
				if ( value != null )
				{
					sequenceImage.Visible = true;
					sequenceNumber.Visible = false;
				}
			}
		}

		/// <summary>
		/// Gets or sets the command's sequence number.
		/// </summary>
		public string SequenceNumber
		{
			get { return sequenceNumber.Text; }
			set
			{
				sequenceNumber.Text = value;

				// Null or empty text leaves the current image or number showing.
				if ( !String.IsNullOrEmpty( value ) )
				{
					sequenceImage.Visible = false;
					sequenceNumber.Visible = true;
				}
			}
		}

		#endregion

		#region Protected Event Methods

		/// <summary>
		/// Raises the <see cref="DeleteClick" /> event.
		/// </summary>
		protected virtual void OnDeleteClick( EventArgs e )
		{
			// Handlers run while the item is still in the list, and removal follows whatever they
			// do.
			if ( DeleteClick != null )
			{
				DeleteClick( this, e );
			}

			ControlListView.Remove( this );
		}

		/// <summary>
		/// Raises the <see cref="Control.GiveFeedback" /> event.
		/// </summary>
		protected override void OnGiveFeedback( GiveFeedbackEventArgs gfbevent )
		{
			base.OnGiveFeedback( gfbevent );

			// Without this, the system replaces Cursor.Current with its own drag cursor on every
			// feedback call.
			gfbevent.UseDefaultCursors = false;

			Cursor.Current = dragCursor;
		}

		/// <summary>
		/// Raises the <see cref="Component.MouseDown" /> event.
		/// </summary>
		protected override void OnMouseDown( MouseEventArgs e )
		{
			base.OnMouseDown( e );

			// This reads the live button state, so a drag is armed only while the left button
			// alone is held.
			if ( AllowDrag && Control.MouseButtons == MouseButtons.Left )
			{
				// With a 4×4 drag size, a press at (100, 20) gives a band at (98, 18) of size 4×4,
				// so moving to x = 102 starts the drag.
				Size dragSize = SystemInformation.DragSize;

				// Create a dead zone, which is a rectangle of mouse movement inside that we'll
				// allow before we begin a drag operation.
				dragDeadBand = new Rectangle( new Point( e.X - ( dragSize.Width + 1 ) / 2, e.Y - ( dragSize.Height + 1 ) / 2 ), dragSize );
			}
		}

		/// <summary>
		/// Raises the <see cref="Component.MouseOverChanged" /> event.
		/// </summary>
		protected override void OnMouseOverChanged( EventArgs e )
		{
			base.OnMouseOverChanged( e );

			// Trigger and highlight an item while the mouse is over it.
			dragButton.Visible = IsMouseOver;
			xButton.Visible = IsMouseOver;

			BackColor = ( IsMouseOver ) ? Color.FromArgb( 235, 235, 235 ) : Color.FromArgb( 250, 250, 250 );
		}

		/// <summary>
		/// Raises the <see cref="Component.MouseUp" /> event.
		/// </summary>
		protected override void OnMouseUp( MouseEventArgs e )
		{
			base.OnMouseUp( e );
			// Releasing the button inside the band disarms the pending drag.
			dragDeadBand = Rectangle.Empty;
		}

		/// <summary>
		/// Raises the <see cref="Component.MouseMove" /> event.
		/// </summary>
		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );

			// Before initing the drag operation, we need to make sure that the user's
			// cursor has gone beyond the deadBand area.  This means that it's probably
			// time to drag.
			if ( dragDeadBand != Rectangle.Empty && !dragDeadBand.Contains( e.X, e.Y ) )
			{
				// We're about to drag, so reset the dead zone area.
				dragDeadBand = Rectangle.Empty;

				// The finally clears dragCursor whether the drag ends normally or any step throws.
				try
				{
					//
					// Compute the drag-and-drop cursor (drag & drop cursor)
					//

					//	The scaling factor to apply to the drag-and-drop cursor.
					double scale = .85;

					// Calculate size of the dragging-cursor.
					Rectangle viewport = ClientRectangle;

					// Create bitmap with specified dragging-cursor size.
					using ( Bitmap source = new Bitmap( viewport.Width, viewport.Height ) )
					{
						// This renders the item together with its child controls into one bitmap.
						DrawToBitmap( source, viewport );

						// The image is scaled to 85%, so a 338×38 item gives a 287×32 image.
						Bitmap cursorImage = source.Resize( (int) ( ClientSize.Width * scale ), (int) ( ClientSize.Height * scale ) );

						Cursor cursor = Cursors.Default;

						Rectangle cursorSize = cursor.GetBounds();
						// The grab point is scaled by the same factor so it lands on the same spot
						// in the smaller image.
						Point mousePosition = new Point( (int) ( e.X * scale ), (int) ( e.Y * scale ) );

						// Kepp dragging-cursor image within drag-and-drop image.
						if ( mousePosition.X + cursorSize.Right - cursor.HotSpot.X > cursorImage.Width )
						{
							mousePosition.X = cursorImage.Width - cursorSize.Right + cursor.HotSpot.X;
						}

						if ( mousePosition.Y + cursorSize.Bottom - cursor.HotSpot.X > cursorImage.Height )
						{
							mousePosition.Y = cursorImage.Height - cursorSize.Bottom + cursor.HotSpot.X;
						}

						//	Draw dragging-cursor on drag-and-drop cursor image.
						using ( Graphics graphics = System.Drawing.Graphics.FromImage( cursorImage ) )
						{
							graphics.CompositingMode = CompositingMode.SourceCopy;
							graphics.CompositingQuality = CompositingQuality.HighQuality;
							graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
							graphics.SmoothingMode = SmoothingMode.AntiAlias;
							graphics.PixelOffsetMode = PixelOffsetMode.Half;

							using ( ImageAttributes wrapAttributes = new ImageAttributes() )
							{
								wrapAttributes.SetWrapMode( WrapMode.TileFlipXY );

								cursor.Draw( graphics, new Rectangle( mousePosition.X - cursor.HotSpot.X, mousePosition.Y - cursor.HotSpot.Y, cursorSize.Right, cursorSize.Bottom ) );
							}
						}

						//	Create drag-and-drop cursor.
						cursor = cursorImage.CreateCursor( mousePosition.X, mousePosition.Y );

						cursorImage.Dispose();


						// Make the dragCursor reference this fabricated cursor so that OnGiveFeedback can now use it.
						dragCursor = cursor;

						// Start the drag-and-drop operation.
						DataObject data = new DataObject( "MacroSequenceItem", this );
						// DoDragDrop returns only when the drop ends, so dragCursor stays set for
						// every feedback call. The format name must match the one
						// MacroSequenceListView checks.
						DoDragDrop( data, DragDropEffects.All );
					}
				}
				finally
				{
					dragCursor = null;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Component.QueryContinueDrag" /> event.
		/// </summary>
		protected override void OnQueryContinueDrag( QueryContinueDragEventArgs qcdevent )
		{
			base.OnQueryContinueDrag( qcdevent );

			if ( !dragButton.Enabled )
			{
				// Turning AllowDrag off in the middle of a drag ends it.
				qcdevent.Action = DragAction.Cancel;
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Handles the xButton.Click event.
		/// </summary>
		void XButton_Click( object sender, EventArgs e )
		{
			OnDeleteClick( e );
		}

		/// <summary>
		/// Handles the events of several child controls that should be made to act like
		/// they aren't separate controls.
		/// </summary>
		void ChildControl_MouseDown( object sender, MouseEventArgs e )
		{
			Control control = sender as Control;
			if ( control != null )
			{
				// Child coordinates are shifted by the child's position into this item's space, so
				// the dead band and grab point share one frame. For example, (3, 4) on a child at
				// (8, 9) becomes (11, 13).
				e = new MouseEventArgs( e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta );
				OnMouseDown( e );
			}
		}

		/// <summary>
		/// Handles the events of several child controls that should be made to act like
		/// they aren't separate controls.
		/// </summary>
		void ChildControl_MouseMove( object sender, MouseEventArgs e )
		{
			Control control = sender as Control;
			if ( control != null )
			{
				e = new MouseEventArgs( e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta );
				OnMouseMove( e );
			}
		}

		/// <summary>
		/// Handles the events of several child controls that should be made to act like
		/// they aren't separate controls.
		/// </summary>
		void ChildControl_MouseUp( object sender, MouseEventArgs e )
		{
			Control control = sender as Control;
			if ( control != null )
			{
				e = new MouseEventArgs( e.Button, e.Clicks, e.X + control.Left, e.Y + control.Top, e.Delta );
				OnMouseUp( e );
			}
		}

		#endregion

		#region Event Declarations

		/// <summary>
		/// Occurs when the delete button is clicked.
		/// </summary>
		public event EventHandler DeleteClick;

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

		/// <summary>
		/// xButton gets none of the child mouse handlers, so pressing it never arms a drag.
		/// </summary>
		void InitializeComponent()
		{
			sequenceImage = new PictureBoxEx();
			sequenceNumber = new NoPaddingLabel();
			xButton = new BriteZa.SmartUi.FlatButton();
			dragButton = new BriteZa.SmartUi.FlatButton();

			SuspendLayout();

			// 
			// sequenceNumber
			// 
			sequenceNumber.BackColor = Color.Transparent;
			sequenceNumber.Font = new Font( "Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel );
			sequenceNumber.ForeColor = Color.Gray;
			sequenceNumber.Image = null;
			sequenceNumber.Location = new Point( 8, 9 );
			sequenceNumber.Name = "sequenceNumber";
			sequenceNumber.Size = new Size( 22, 20 );
			sequenceNumber.TabIndex = 2;
			sequenceNumber.Text = "1";
			sequenceNumber.TextAlign = ContentAlignment.MiddleCenter;
			sequenceNumber.Visible = false;
			sequenceNumber.MouseDown += ChildControl_MouseDown;
			sequenceNumber.MouseMove += ChildControl_MouseMove;
			sequenceNumber.MouseUp += ChildControl_MouseUp;

			// 
			// sequenceImage
			// 
			sequenceImage.BackColor = Color.Transparent;
			sequenceImage.Font = new Font( "Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Pixel );
			sequenceImage.Image = null;
			sequenceImage.Location = new Point( 12, 12 );
			sequenceImage.Name = "sequenceImage";
			sequenceImage.Size = new Size( 14, 14 );
			sequenceImage.TabIndex = 2;
			sequenceImage.MouseDown += ChildControl_MouseDown;
			sequenceImage.MouseMove += ChildControl_MouseMove;
			sequenceImage.MouseUp += ChildControl_MouseUp;

			// 
			// xButton
			// 
			xButton.BackColor = Color.Transparent;
			xButton.Cursor = Cursors.Arrow;
			xButton.FlatAppearance.BorderSize = 0;
			xButton.FlatAppearance.MouseOverImage = Resource.icon_x_hover;
			xButton.Image = Resource.icon_x;
			xButton.ImageMargin = new Padding( 0 );
			xButton.Location = new Point( 298, 13 );
			xButton.Name = "xButton";
			xButton.Size = new Size( 12, 12 );
			xButton.TabIndex = 1;
			xButton.UseVisualStyleBackColor = false;
			xButton.Visible = false;
			xButton.Click += XButton_Click;

			// 
			// dragButton
			// 
			dragButton.BackColor = Color.Transparent;
			dragButton.FlatAppearance.BorderSize = 0;
			dragButton.FlatAppearance.MouseOverImage = Resource.icon_drag;
			dragButton.Image = Resource.icon_drag;
			dragButton.ImageMargin = new Padding( 0 );
			dragButton.Location = new Point( 320, 13 );
			dragButton.Name = "dragButton";
			dragButton.Size = new Size( 8, 12 );
			dragButton.TabIndex = 0;
			dragButton.TextAlign = ContentAlignment.TopRight;
			dragButton.UseVisualStyleBackColor = false;
			dragButton.Visible = false;
			dragButton.MouseDown += ChildControl_MouseDown;
			dragButton.MouseMove += ChildControl_MouseMove;
			dragButton.MouseUp += ChildControl_MouseUp;

			// 
			// MacroSequenceItem
			// 
			BackColor = Color.FromArgb( 250, 250, 250 );
			Controls.Add( sequenceImage );
			Controls.Add( sequenceNumber );
			Controls.Add( xButton );
			Controls.Add( dragButton );
			Cursor = Cursors.SizeAll;
			Font = new Font( "Tahoma", 12F, FontStyle.Regular, GraphicsUnit.Point, 0 );
			Margin = new Padding( 0 );
			Name = "MacroSequenceItem";
			Size = new Size( 338, 38 );

			ResumeLayout( false );
		}

		#endregion
	}
}
