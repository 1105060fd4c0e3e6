/*
 * Draws an ellipse defined by the two corners of its bounding box, using a Pen built from the
 * inherited border settings. Contains hit-tests points near the outline. Move erases the shape in
 * the background colour, shifts both corners and redraws it, and the inherited selection flags
 * decide whether Draw adds a highlight pass.
 */
using System;
using System.Drawing;

namespace Painter.Common
{
	/// <summary>
	/// 椭圆或者圆
	/// </summary>
	[Serializable()]
	public class MyCircle : MyItem
	{
		private float x1;
		private float y1;
		private float x2;
		private float y2;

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

		/// <summary>
		/// X and Y give the centre of the bounding box; corners (10,20) and (110,80) give a centre
		/// of (60,50).
		/// </summary>
		public float X
		{
			get { return (X1 + X2) / 2; }
		}

		public float Y
		{
			get { return (Y1 + Y2) / 2; }
		}

		/// <summary>
		/// Uses only the box width, so this is the horizontal semi-axis; Contains pairs it with the
		/// vertical semi-axis b.
		/// </summary>
		public float Radius
		{
			get { return Math.Abs(X1 - X2) / 2; }
		}

		public MyCircle(float x1, float y1, float x2, float y2, Color bordercolor, float borderwidth, System.Drawing.Drawing2D.DashStyle borderstyle)
		{
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
			BorderColor = bordercolor;
			BorderWidth = borderwidth;
			BorderStyle = borderstyle;
		}

		public override void Draw(System.Drawing.Graphics g, System.Drawing.Color bgColor)
		{
			System.Drawing.Pen pen = new Pen(BorderColor, BorderWidth);
			pen.DashStyle = BorderStyle;

			g.DrawEllipse(pen, X1, Y1, X2 - X1, Y2 - Y1);
			// Selection draws the outline again in SelectedColor. DrawDeSelect is a one-shot
			// request: it repaints once in BorderColor and then clears itself.
			if (IsSelected)
			{
				pen.Color = SelectedColor;
				g.DrawEllipse(pen, X1, Y1, X2 - X1, Y2 - Y1);
			}
			else if (DrawDeSelect)
			{
				pen.Color = BorderColor;
				g.DrawEllipse(pen, X1, Y1, X2 - X1, Y2 - Y1);
				DrawDeSelect = false;
			}
			pen.Dispose();
		}

		public override void Erase(System.Drawing.Graphics g, System.Drawing.Color bgColor)
		{
			System.Drawing.Pen pen = new Pen(bgColor, BorderWidth);
			pen.DashStyle = BorderStyle;

			g.DrawEllipse(pen, X1, Y1, X2 - X1, Y2 - Y1);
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
			double radius = Math.Sqrt(Math.Pow((x - X), 2) + Math.Pow((y - Y), 2));
			//椭圆在该点方向上的半径
			double b = Math.Abs(Y1 - Y2) / 2;
			// This is the distance from the centre to the ellipse along the ray toward (x,y),
			// a·b·r/√((b·dx)²+(a·dy)²). With a=50, b=30 and the point 50 to the right of the
			// centre, edge is 50. A point exactly at the centre gives 0/0 = NaN, so both
			// comparisons fail and the method returns false.
			double edge = Radius * b * radius / Math.Sqrt(Math.Pow(b * (x - X), 2) + Math.Pow(Radius * (y - Y), 2));
			// A hit is any point in a band of ±(2+BorderWidth) around the outline; points in the
			// interior do not count.
			if (radius < edge + 2 + BorderWidth && radius > edge - 2 - BorderWidth)
				return true;

			return false;
		}

		public override void Rotate(System.Drawing.Graphics g, float cx, float cy, System.Drawing.Color bgColor)
		{
		}

		public override void Move(System.Drawing.Graphics g, float ptx_offset, float pty_offset, Color bgColor)
		{
			// Erase must run before the corners change so that the old outline is the one painted
			// over.
			Erase(g, bgColor);
			X2 += ptx_offset;
			Y2 += pty_offset;
			X1 += ptx_offset;
			Y1 += pty_offset;
			Draw(g, bgColor);
		}
	}
}
