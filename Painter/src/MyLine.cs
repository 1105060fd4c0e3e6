/*
 * Draws a line segment between two endpoints, using a Pen built from the inherited border
 * settings. Selection is shown as small dots on both endpoints. Hit-testing and rotation use the
 * shared LineContains and RotateLine helpers. Move and Rotate both erase the segment in the
 * background colour at its old position, then change the coordinates and redraw it.
 */
using System;
using System.Drawing;

namespace Painter.Common
{
	/// <summary>
	/// 线段
	/// </summary>
	[Serializable()]
	public class MyLine : MyItem
	{
		private float x1;
		private float y1;
		private float x2;
		private float y2;

		private double length = 0;

		public float X1
		{
			get { return x1; }
			set { x1 = value; }
		}

		public float Y1
		{
			get { return y1; }
			set { y1 = value; }
		}

		public float X2
		{
			set { x2 = value; }
			get { return x2; }
		}

		public float Y2
		{
			set { y2 = value; }
			get { return y2; }
		}

		public double Length
		{
			get
			{
				// The length is computed on first read and then cached; later changes made through
				// the coordinate setters do not refresh it. A zero-length line recomputes on every
				// read, because 0 also marks the value as not yet computed.
				if (length == 0)
					length = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
				return length;
			}
		}

		public MyLine(float x1, float y1, float x2, float y2, Color color, float width, System.Drawing.Drawing2D.DashStyle style)
		{
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
			BorderColor = color;
			BorderWidth = width;
			BorderStyle = style;
		}

		public override void Draw(System.Drawing.Graphics g, Color bgColor)
		{
			System.Drawing.Pen pen = new Pen(BorderColor, BorderWidth);
			pen.DashStyle = BorderStyle;

			g.DrawLine(pen, X1, Y1, X2, Y2);
			if (IsSelected)
			{
				SolidBrush b = new SolidBrush(SelectedColor);
				// Each endpoint marker is a 4×4 filled circle centred on the endpoint.
				g.FillEllipse(b, x1 - 2, y1 - 2, 4, 4);
				g.FillEllipse(b, x2 - 2, y2 - 2, 4, 4);
				b.Dispose();
			}
			else if (DrawDeSelect)
			{
				// Deselection paints the markers in the background colour once and then clears the
				// one-shot flag.
				SolidBrush b = new SolidBrush(bgColor);
				g.FillEllipse(b, x1 - 2, y1 - 2, 4, 4);
				g.FillEllipse(b, x2 - 2, y2 - 2, 4, 4);
				b.Dispose();
				DrawDeSelect = false;
			}
			pen.Dispose();
		}

		public override void Erase(System.Drawing.Graphics g, System.Drawing.Color bgColor)
		{
			System.Drawing.Pen pen = new Pen(bgColor, BorderWidth);
			pen.DashStyle = BorderStyle;

			g.DrawLine(pen, X1, Y1, X2, Y2);
			if (IsSelected)
			{
				//擦除选中时画出的端点
				SolidBrush b = new SolidBrush(bgColor);
				g.FillEllipse(b, x1 - 2, y1 - 2, 4, 4);
				g.FillEllipse(b, x2 - 2, y2 - 2, 4, 4);
				b.Dispose();
			}
			else if (DrawDeSelect)
			{
				pen.Color = BorderColor;
				g.DrawLine(pen, X1, Y1, X2, Y2);
				DrawDeSelect = false;
			}
			pen.Dispose();
		}

		public override void Select(System.Drawing.Graphics g, System.Drawing.Color bgColor)
		{
			IsSelected = true;
			Draw(g, bgColor);
		}

		public override void DeSelect(System.Drawing.Graphics g, System.Drawing.Color bgColor)
		{
			IsSelected = false;
			DrawDeSelect = true;
			Draw(g, bgColor);
		}

		public override bool Contains(float x, float y)
		{
			// BorderWidth is passed as the tolerance, so thicker lines accept hits from farther
			// away.
			return LineContains(x1, y1, x2, y2, x, y, BorderWidth);
		}

		public override void Rotate(System.Drawing.Graphics g, float cx, float cy, Color bgColor)
		{
			Erase(g, bgColor);

			// The first endpoint stays fixed, and the second is placed Length away in the
			// direction of (cx,cy); for example, (0,0) with length 10 toward (3,4) gives (6,8).
			PointF pt = RotateLine(X1, Y1, cx, cy, Length);
			X2 = pt.X;
			Y2 = pt.Y;

			Draw(g, bgColor);
		}

		public override void Move(System.Drawing.Graphics g, float ptx_offset, float pty_offset, Color bgColor)
		{
			Erase(g, bgColor);
			X2 += ptx_offset;
			Y2 += pty_offset;
			X1 += ptx_offset;
			Y1 += pty_offset;
			Draw(g, bgColor);
		}
	}
}
