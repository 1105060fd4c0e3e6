/*
 * Draws a rectangle kept as four explicit corners, so it stays a closed four-sided polygon after
 * rotation. It is drawn with DrawPolygon in corner order 1-2-3-4 and hit-tested edge by edge. Move
 * and Rotate erase it in the background colour, change the corners and redraw it. Rotation pivots
 * on corner 1 and rebuilds corners 2 and 4 from the cached side and diagonal lengths.
 */
using System;
using System.Drawing;

namespace Painter.Common
{
	/// <summary>
	/// 矩形
	/// </summary>
	[Serializable()]
	public class MyRectAngle : MyItem
	{
		private float x1;
		private float y1;
		private float x2;
		private float y2;
		private float x3;
		private float y3;
		private float x4;
		private float y4;

		/// <summary>
		/// These cache the distances from corner 1 to corners 2, 3 and 4, with L13 as the diagonal,
		/// and are filled on first read. Zero means not yet computed, and the coordinate setters
		/// never reset them.
		/// </summary>
		private double l12 = 0;
		private double l13 = 0;
		private double l14 = 0;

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

		public float X3
		{
			set { x3 = value; }
			get { return x3; }
		}

		public float Y3
		{
			set { y3 = value; }
			get { return y3; }
		}

		public float X4
		{
			set { x4 = value; }
			get { return x4; }
		}

		public float Y4
		{
			set { y4 = value; }
			get { return y4; }
		}

		public double L12
		{
			get
			{
				if (l12 == 0)
					l12 = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
				return l12;
			}
		}

		public double L13
		{
			get
			{
				if (l13 == 0)
					l13 = Math.Sqrt((x3 - x1) * (x3 - x1) + (y3 - y1) * (y3 - y1));
				return l13;
			}
		}

		public double L14
		{
			get
			{
				if (l14 == 0)
					l14 = Math.Sqrt((x4 - x1) * (x4 - x1) + (y4 - y1) * (y4 - y1));
				return l14;
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="x1">第一个点的横坐标</param>
		/// <param name="y1">第一个点的纵坐标</param>
		/// <param name="x3">旋转前第三个点的横坐标</param>
		/// <param name="y3">旋转前第三个点的纵坐标</param>
		/// <param name="color">颜色</param>
		/// <param name="borderwidth">边缘宽度</param>
		/// <param name="style">样式</param>
		public MyRectAngle(float x1, float y1, float x3, float y3, Color color, float borderwidth, System.Drawing.Drawing2D.DashStyle style)
		{
			X1 = x1;
			Y1 = y1;
			// Corners 2 and 4 are derived so the rectangle starts axis-aligned: corners (0,0) and
			// (40,30) give 2=(40,0), 3=(40,30) and 4=(0,30).
			X2 = x3;
			Y2 = y1;
			X3 = x3;
			Y3 = y3;
			X4 = x1;
			Y4 = y3;

			BorderColor = color;
			BorderWidth = borderwidth;
			BorderStyle = style;
		}

		public override void Draw(System.Drawing.Graphics g, System.Drawing.Color bgColor)
		{
			System.Drawing.Pen pen = new Pen(BorderColor, BorderWidth);
			pen.DashStyle = BorderStyle;

			g.DrawPolygon(pen, new PointF[] { new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3), new PointF(x4, y4) });
			// Selection draws the outline again in SelectedColor; DrawDeSelect triggers one
			// repaint in BorderColor and is then cleared.
			if (IsSelected)
			{
				pen.Color = SelectedColor;
				g.DrawPolygon(pen, new PointF[] { new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3), new PointF(x4, y4) });
			}
			else if (DrawDeSelect)
			{
				pen.Color = BorderColor;
				g.DrawPolygon(pen, new PointF[] { new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3), new PointF(x4, y4) });
				DrawDeSelect = false;
			}
			pen.Dispose();
		}

		public override void Erase(System.Drawing.Graphics g, System.Drawing.Color bgColor)
		{
			System.Drawing.Pen pen = new Pen(bgColor, BorderWidth);
			pen.DashStyle = BorderStyle;

			g.DrawPolygon(pen, new PointF[] { new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3), new PointF(x4, y4) });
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
			// Only the four edges count as hits, each using BorderWidth as its tolerance; a point
			// in the interior returns false.
			if (LineContains(X1, Y1, X2, Y2, x, y, BorderWidth))
				return true;
			else if (LineContains(X2, Y2, X3, Y3, x, y, BorderWidth))
				return true;
			else if (LineContains(X3, Y3, X4, Y4, x, y, BorderWidth))
				return true;
			else if (LineContains(X4, Y4, X1, Y1, x, y, BorderWidth))
				return true;

			return false;
		}

		public override void Rotate(System.Drawing.Graphics g, float cx, float cy, Color bgColor)
		{
			Erase(g, bgColor);

			//旋转一个线段即可
			PointF pt = RotateLine(X1, Y1, cx, cy, L13);
			// L13 was evaluated as an argument before corner 3 is overwritten here, so on a first
			// rotation it still measures the original diagonal. Corner 3 now lies L13 from corner
			// 1 in the direction of (cx,cy).
			X3 = pt.X;
			Y3 = pt.Y;

			//计算出角5和角8
			double A5;
			double A8;
			// A5 is the angle between the diagonal and side 1-2, and A8 is the angle between the
			// diagonal and side 1-4. For a 40×30 box L13=50, so A5=acos(0.8)≈0.64 rad and
			// A8=acos(0.6)≈0.93 rad, which together make a right angle.
			A5 = Math.Acos(L12 / L13);
			A8 = Math.Acos(L14 / L13);

			//线段13与X正轴的夹角
			double tgA = Math.Atan((Y3 - Y1) / (X3 - X1));
			// Atan only returns angles in (-π/2, π/2), so when corner 3 lies left of corner 1 the
			// direction is reversed by subtracting the offsets instead of adding them.
			if (X3 >= X1)
			{
				X2 = X1 + (float)(L12 * Math.Cos(tgA + A5));
				Y2 = Y1 + (float)(L12 * Math.Sin(tgA + A5));

				X4 = X1 + (float)(L14 * Math.Cos(tgA - A8));
				Y4 = Y1 + (float)(L14 * Math.Sin(tgA - A8));
			}
			else
			{
				X2 = X1 - (float)(L12 * Math.Cos(tgA + A5));
				Y2 = Y1 - (float)(L12 * Math.Sin(tgA + A5));

				X4 = X1 - (float)(L14 * Math.Cos(tgA - A8));
				Y4 = Y1 - (float)(L14 * Math.Sin(tgA - A8));
			}

			Draw(g, bgColor);
		}

		public override void Move(System.Drawing.Graphics g, float ptx_offset, float pty_offset, Color bgColor)
		{
			// Erasing first uses the old corners. All eight coordinates then shift by the same
			// offset, so the cached lengths stay valid.
			Erase(g, bgColor);
			X4 += ptx_offset;
			Y4 += pty_offset;
			X3 += ptx_offset;
			Y3 += pty_offset;
			X2 += ptx_offset;
			Y2 += pty_offset;
			X1 += ptx_offset;
			Y1 += pty_offset;
			Draw(g, bgColor);
		}
	}
}
