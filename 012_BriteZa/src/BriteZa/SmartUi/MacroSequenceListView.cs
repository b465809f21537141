using System;
using System.Drawing;
using System.Windows.Forms;

using BriteZa;

namespace BriteZa.SmartUi
{
	/// <summary>
	/// A list view control that contains buttons, which can be added and removed
	/// during runtime, and allows the user to drag & drop the items into a new order.
	/// </summary>
	public class MacroSequenceListView : ControlListView
	{
		#region Designer Fields

		System.ComponentModel.IContainer components;

		#endregion

		/// <summary>
		/// Initializes a new instance of <see cref="MacroSequenceListView" />.
		/// </summary>
		public MacroSequenceListView()
		{
			InitializeComponent();
		}

		#region Base Class Overrides

		/// <summary>
		/// Add the suppled macro action to the macro.
		/// </summary>
		public override void Insert( int index, ControlListViewItem item )
		{
			base.Insert( index, item );

			// This restacks and renumbers after every insert. A hidden list waits for the layout
			// pass raised when it becomes visible.
			LayoutItems();

			if ( Visible )
			{
				ScrollItemIntoView( item );
			}
		}

		/// <summary>
		/// Remove the suppled macro action from the macro.
		/// </summary>
		public override void Remove( ControlListViewItem item )
		{
			base.Remove( item );

			LayoutItems();
		}

		/// <summary>
		/// Raises the <see cref="Component.DragDrop" /> event.
		/// </summary>
		protected override void OnDragDrop( DragEventArgs drgevent )
		{
			base.OnDragDrop( drgevent );

			// The index is read before clearing, so the mark disappears on every drop, accepted or
			// not.
			int insertionMarkIndex = InsertionMark.Index;
			InsertionMark.Index = -1;

			if ( insertionMarkIndex == -1 || !drgevent.Data.GetDataPresent( "MacroSequenceItem" ) )
			{
				// Ignore unrecognized formats and invalid insertion points.

				drgevent.Effect = DragDropEffects.None;
				return;
			}

			MacroSequenceItem item = drgevent.Data.GetData( "MacroSequenceItem" ) as MacroSequenceItem;
			Insert( insertionMarkIndex, item );
		}

		/// <summary>
		/// Raises the <see cref="Component.DragLeave" /> event.
		/// </summary>
		protected override void OnDragLeave( EventArgs e )
		{
			base.OnDragLeave( e );

			InsertionMark.Index = -1;
		}

		/// <summary>
		/// Raises the <see cref="Component.DragOver" /> event.
		/// </summary>
		protected override void OnDragOver( DragEventArgs drgevent )
		{
			base.OnDragOver( drgevent );

			// KeyState bit 4 is Shift and bit 8 is Ctrl. Shift is tested first, so Shift+Ctrl
			// gives Move.
			if ( !drgevent.Data.GetDataPresent( "MacroSequenceItem" ) )
			{
				// Unrecognized format -- ignore it.

				drgevent.Effect = DragDropEffects.None;
			}
			else if ( ( drgevent.KeyState & 4 ) == 4 && ( drgevent.AllowedEffect & DragDropEffects.Move ) == DragDropEffects.Move )
			{
				// Shift maps to Move.
				drgevent.Effect = DragDropEffects.Move;
			}
			else if ( ( drgevent.KeyState & 8 ) == 8 && ( drgevent.AllowedEffect & DragDropEffects.Copy ) == DragDropEffects.Copy )
			{
				// Ctrl maps to Copy.
				drgevent.Effect = DragDropEffects.Copy;
			}
			else if ( ( drgevent.AllowedEffect & DragDropEffects.Move ) == DragDropEffects.Move )
			{
				// By default, most drag sources allow both Copy and Move. Move is
				// preferred, so try this first.
				drgevent.Effect = DragDropEffects.Move;
			}
			else
			{
				// The drag source doesn't allow moving items. Ignore the drag.
				drgevent.Effect = DragDropEffects.None;
			}

			// No dragging which lacks a move/copy effect.
			if ( drgevent.Effect == DragDropEffects.None )
			{
				// No insertion mark is shown for a refused drag.
				return;
			}

			// Compute the insertion mark position.
			Point p = PointToClient( new Point( drgevent.X, drgevent.Y ) );
			int index = InsertionMark.NearestIndex( p );

			// When there is no nearest item, the mark keeps its previous index.
			if ( index != -1 )
			{
				Rectangle bounds = Items[ index ].Bounds;
				// Only the upper half is kept. For a 38-pixel item, a point in the lower 19 pixels
				// inserts after it.
				bounds.Height -= ( bounds.Height / 2 );

				if ( !bounds.Contains( p ) )
				{
					// The cap is Items.Count, which means appending after the last item.
					index = Math.Min( index + 1, Items.Count );
				}

				InsertionMark.Index = index;
			}
		}

		/// <summary>
		/// Raises the <see cref="Component.Layout" /> event.
		/// </summary>
		protected override void OnLayout( LayoutEventArgs e )
		{
			base.OnLayout( e );

			// This MacroSequenceListView is typically not visible at the time that items are added
			// to it, so a change of visibility is the best time to recalculate the layout of those
			// items.
			if ( e.AffectedProperty == "Visible" )
			{
				LayoutItems();
			}
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Calculates the layout of the list items.
		/// </summary>
		protected void LayoutItems()
		{
			// Don't bother trying to layout the items if this macro list view isn't visible.
			if ( !Visible )
			{
				return;
			}

			try
			{
				SuspendLayout();

				//	For providing a number to the following MacroSequenceItem.
				int macroItemNumber = 0;

				//	For populating macroItemBounds.
				Point coordinate = DisplayRectangle.Location;

				// largeScrollStep ends as the height of the shortest item with a positive height,
				// bounded above by the large change or the list height. Despite its name, it feeds
				// SmallChange.
				int largeScrollStep = ( VerticalScrollBar == null ) ? Height : VerticalScrollBar.LargeChange;

				int bottomMargin = 0;

				foreach ( MacroSequenceItem item in Items )
				{
					// Get the SmallScrollStep, from the height of the smallest item.
					if ( largeScrollStep > item.Height && item.Height > 0 )
					{
						largeScrollStep = item.Height;
					}

					// The Left position just takes into account the Margin property of the item, and
					// uses that property to show a padding between this item and the left edge of the
					// container.
					item.Left = coordinate.X + item.Margin.Left;

					// The new Top position of the next control takes into account both the bottom margin
					// of the previous item -- to create a spacing between the items, and also the
					// top of the new item, to allow space between the top edge of this container, and
					// the this item.
					coordinate.Y = coordinate.Y + item.Margin.Top + bottomMargin;
					// With zero margins, three 38-pixel items get tops Y, Y + 38 and Y + 76, and
					// contentHeight becomes 114.
					item.Top = coordinate.Y;

					// Add the height of the item onto the coordiate to keep track of our progress.
					coordinate.Y += item.Height;

					// Remember the bottom margin, so that we can add it before the top margin of the next item.
					bottomMargin = item.Margin.Bottom;


					// The delay item doesn't have a number on it.  All other items have a sequential number
					// order, with the first one being 1.
					if ( !( item is MacroDelayItem ) )
					{
						// Delay items are skipped, so command, delay, text show 1, the clock icon,
						// then 2.
						item.SequenceNumber = ( ++macroItemNumber ).ToString();
					}
				}

				// SmallChange is left alone when the value would equal the large change.
				if ( VerticalScrollBar != null && largeScrollStep != VerticalScrollBar.LargeChange )
				{
					VerticalScrollBar.SmallChange = largeScrollStep;
				}

				//	This is the maximum height, from the top of the first item to
				//	the bottom of the last item.
				int contentHeight = coordinate.Y - DisplayRectangle.Location.Y;

				SetDisplayRectangleSize( ClientSize.Width, contentHeight );

				ResumeLayout( false );

				//	When the items don't fill the client area, move them down so that
				//	the bottom-most item sits at the bottom edge.
				if ( ClientSize.Height - contentHeight > DisplayRectangle.Location.Y )
				{
					// For example, a 300-pixel client area with 114 pixels of content moves the
					// display origin to 186.
					SetDisplayRectLocation( DisplayRectangle.Location.X, ClientSize.Height - contentHeight );
				}
			}
			finally
			{
				// PerformLayout raises OnLayout with no affected property, so it doesn't re-enter
				// LayoutItems through the Visible check.
				PerformLayout();
			}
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
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
		}

		#endregion
	}
}
