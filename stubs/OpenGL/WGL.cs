// Stand-in for the OpenGL drawing module (OpenGL.WGL) of 006_3DDemo. It is not a renderer: it
// draws the model as a wire box (cube white, teapot yellow) with GDI+ into the panel whose
// handle DemoInitOpenGL gets, and keeps the game's targets: ShowMotionPath sets the target of a
// stage (drawn as a grey ghost box with its path), and OpenGLDraw returns 1 when the ghost is on
// and the pose in the frame it is given has reached that target.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OpenGL
{
	public static class WGL
	{
		public enum DrawFlags : uint { drawGhost = 0x10000, recordGame = 0x20000 }

		// Translation of the target pose of game stages 1 to 3 (each stage starts from the reset view).
		static readonly double[][] targets = { new double[] { 2, 0, 0 }, new double[] { 0, 1.5, 0 }, new double[] { 0, 0, -2 } };
		static int stage;

		public static void DemoInitOpenGL(uint hwnd, ref uint dc, ref uint rc)
		{
			dc = hwnd;
			rc = 1;
		}

		public static void DemoCloseOpenGL(uint hwnd, ref uint dc, ref uint rc)
		{
			dc = rc = 0;
		}

		public static void ShowMotionPath(int width, int height, uint dc, double[] frame, uint flags, int gameStage)
		{
			stage = gameStage;
			OpenGLDraw(width, height, dc, frame, flags);
		}

		public static int OpenGLDraw(int width, int height, uint dc, double[] frame, uint flags)
		{
			bool ghost = (flags & (uint)DrawFlags.drawGhost) != 0 && stage > 0 && stage < 4;
			Control c = Control.FromHandle(new IntPtr(dc));
			if (c != null && width > 0 && height > 0)
				using (var bmp = new Bitmap(width, height))
				using (var g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.Black);
					if (ghost)
					{
						double[] t = targets[stage - 1];
						g.DrawLine(Pens.DimGray, Project(new double[] { 0, 0, 0 }, width, height), Project(t, width, height));
						DrawBox(g, Pens.Gray, new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, t[0], t[1], t[2], 1 }, width, height);
					}
					DrawBox(g, (flags & 0xffff) == 1 ? Pens.White : Pens.Yellow, frame, width, height);
					using (var cg = c.CreateGraphics())
						cg.DrawImage(bmp, 0, 0);
				}
			if (!ghost)
				return 0;
			double dx = frame[12] - targets[stage - 1][0], dy = frame[13] - targets[stage - 1][1], dz = frame[14] - targets[stage - 1][2];
			return Math.Sqrt(dx * dx + dy * dy + dz * dz) < 0.5 ? 1 : 0;
		}

		static void DrawBox(Graphics g, Pen pen, double[] f, int w, int h)
		{
			var p = new PointF[8];
			for (int i = 0; i < 8; i++)
			{
				double x = (i & 1) - 0.5, y = ((i >> 1) & 1) - 0.5, z = ((i >> 2) & 1) - 0.5;
				p[i] = Project(new[] { f[0] * x + f[4] * y + f[8] * z + f[12], f[1] * x + f[5] * y + f[9] * z + f[13], f[2] * x + f[6] * y + f[10] * z + f[14] }, w, h);
			}
			for (int i = 0; i < 8; i++)
				for (int b = 1; b < 8; b <<= 1)
					if ((i & b) == 0)
						g.DrawLine(pen, p[i], p[i | b]);
		}

		// Seen from a camera 6 units in front of the origin.
		static PointF Project(double[] v, int w, int h)
		{
			double d = 6 - v[2];
			return new PointF((float)(w / 2 + v[0] * h / d), (float)(h / 2 - v[1] * h / d));
		}
	}
}
