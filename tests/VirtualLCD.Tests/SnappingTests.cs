using System.Windows;
using BriteZa.VirtualLCD;
using ABEdge = BriteZa.Win32.ABEdge;
using Xunit;

namespace VirtualLCD.Tests
{
	/// <summary>The edge a dragged window snaps to (WorkingAreaSnapping.UpdateSnapRectangle).</summary>
	public class SnappingTests
	{
		static readonly Rect WorkingArea = new Rect(0, 0, 1280, 1000);

		[Fact]
		public void TheEdgeIsTheNearestOneWithinTheSnapArea()
		{
			// A bar (Distance 0x24, Count 5) snaps to top and bottom only, within 120 units.
			var bar = new Size(0, 120);
			Assert.Equal(ABEdge.Top, WorkingArea.GetEdge(new Point(5, 100), bar));
			Assert.Equal(ABEdge.Bottom, WorkingArea.GetEdge(new Point(5, 950), bar));
			Assert.Equal(ABEdge.None, WorkingArea.GetEdge(new Point(5, 500), bar));

			// With a width, the sides count too, and the nearest edge wins.
			var area = new Size(60, 60);
			Assert.Equal(ABEdge.Left, WorkingArea.GetEdge(new Point(10, 40), area));
			Assert.Equal(ABEdge.Right, WorkingArea.GetEdge(new Point(1270, 500), area));
			Assert.Equal(ABEdge.None, WorkingArea.GetEdge(new Point(640, -10), area));
		}
	}
}
