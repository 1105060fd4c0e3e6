using System;
using System.Drawing;

namespace Painter.Common
{
	/// <summary>
	/// 图像元素抽象类
	/// </summary>
	[Serializable()]
	public abstract class MyItem
	{
		private System.Drawing.Color bordercolor;
		private System.Drawing.Drawing2D.DashStyle borderstyle;
		private float borderwidth;

		/// <summary>
		/// 图像被选中后的颜色
		/// </summary>
		private System.Drawing.Color selectedcolor = System.Drawing.Color.Red;

		/// <summary>
		/// 画图对象是否处于被选中状态
		/// </summary>
		public bool IsSelected = false;

		/// <summary>
		/// 画图对象是否处于被取消选中状态
		/// </summary>
		public bool DrawDeSelect = false;

		/// <summary>
		/// 构造函数
		/// </summary>
		public MyItem()
		{
		}

		/// <summary>
		/// 绘制图像
		/// </summary>
		/// <param name="g">Graphics绘图对象</param>
		/// <param name="bgColor">背景色</param>
		public abstract void Draw(System.Drawing.Graphics g, Color bgColor);

		/// <summary>
		/// 擦除图像
		/// </summary>
		/// <param name="g">Graphics绘图对象</param>
		/// <param name="bgColor">背景色</param>
		public abstract void Erase(System.Drawing.Graphics g, Color bgColor);

		/// <summary>
		/// 选中图像
		/// </summary>
		/// <param name="g">Graphics绘图对象</param>
		/// <param name="bgColor">背景色</param>
		public abstract void Select(System.Drawing.Graphics g, System.Drawing.Color bgColor);

		/// <summary>
		/// 取消选中图像
		/// </summary>
		/// <param name="g">Graphics绘图对象</param>
		/// <param name="bgColor">背景色</param>
		public abstract void DeSelect(System.Drawing.Graphics g, System.Drawing.Color bgColor);

		/// <summary>
		/// 图像是否包含点(x,y)
		/// </summary>
		/// <param name="x">横坐标</param>
		/// <param name="y">纵坐标</param>
		/// <returns>包含返回true 反之为false</returns>
		public abstract bool Contains(float x, float y);

		/// <summary>
		/// 旋转(cx,cy)
		/// </summary>
		/// <param name="g">Graphics绘图对象</param>
		/// <param name="cx">横坐标</param>
		/// <param name="cy">纵坐标</param>
		/// <param name="bgColor">背景色</param>
		public abstract void Rotate(System.Drawing.Graphics g, float cx, float cy, System.Drawing.Color bgColor);

		/// <summary>
		/// 移动图像
		/// </summary>
		/// <param name="g">Graphics绘图对象</param>
		/// <param name="ptx_offset">横坐标偏移量</param>
		/// <param name="pty_offset">纵坐标偏移量</param>
		/// <param name="bgColor">背景色</param>
		public abstract void Move(System.Drawing.Graphics g, float ptx_offset, float pty_offset, Color bgColor);

		/// <summary>
		/// 图像被选中后的颜色
		/// </summary>
		public System.Drawing.Color SelectedColor
		{
			get { return selectedcolor; }
			set { selectedcolor = value; }
		}

		/// <summary>
		/// 画线用到的颜色
		/// </summary>
		public System.Drawing.Color BorderColor
		{
			set { bordercolor = value; }
			get { return bordercolor; }
		}

		/// <summary>
		/// 画线用到的样式
		/// </summary>
		public System.Drawing.Drawing2D.DashStyle BorderStyle
		{
			set { borderstyle = value; }
			get { return borderstyle; }
		}

		/// <summary>
		/// 画线用到的宽度
		/// </summary>
		public float BorderWidth
		{
			set { borderwidth = value; }
			get { return borderwidth; }
		}

		/// <summary>
		/// 线段是否包含点
		/// </summary>
		/// <param name="x1">第一个端点的横坐标</param>
		/// <param name="y1">第一个端点的纵坐标</param>
		/// <param name="x2">第二个端点的横坐标</param>
		/// <param name="y2">第二个端点的纵坐标</param>
		/// <param name="ptx">点的横坐标</param>
		/// <param name="pty">点的纵坐标</param>
		/// <param name="error">线段的宽度</param>
		/// <returns>如果包含则返回true 反之为false</returns>
		public bool LineContains(float x1, float y1, float x2, float y2, float ptx, float pty, float error)
		{
			// Adds a 2-pixel margin to the width tolerance on each side.
			float OFFSET = 2;
			// Vertical segment: the point must lie inside the x band and strictly between the
			// endpoint y values, so the endpoints themselves are never a hit.
			if (x1 == x2)
			{
				if ((ptx > x1 - error - OFFSET && ptx < x1 + error + OFFSET))
					if ((pty < y1 && pty > y2) || (pty > y1 && pty < y2))
						return true;

				return false;
			}
			else
			{
				float k = (y2 - y1) / (x2 - x1);
				// Horizontal segment: same rule with the axes swapped.
				if (k == 0)
				{
					if (pty > y1 - error - OFFSET && pty < y1 + error + OFFSET)
						if ((ptx < x1 && ptx > x2) || (ptx > x1 && ptx < x2))
							return true;

					return false;
				}
				else
				{
					float b1;
					float b2;
					float b1p;

					//求得通过两个点的直线方程  y=k*x+b  令k为0计算出b的
					//上下边界值
					b1 = x1 - y1 / k - error - OFFSET;
					b2 = x1 - y1 / k + error + OFFSET;

					//通过待测点代入公式求出b的值
					b1p = ptx - pty / k;

					// Example: segment (0,0)-(10,10) with error 1 gives a band of (-3,3). The
					// point (5,6) gives -1, which is inside.
					if ((b1p < b1 && b1p > b2) || (b1p > b1 && b1p < b2))
					{
						//用y=k*x+b直线方程求得与其垂直的直线斜率
						k = -1f / k;

						//求得通过两个点的直线方程  y=k*x+b 令k为0计算出b的
						//上下边界值
						b1 = x1 - y1 / k;
						b2 = x2 - y2 / k;

						//通过待测点代入公式求出b的值
						b1p = ptx - pty / k;

						if ((b1p < b1 && b1p > b2) || (b1p > b1 && b1p < b2))
							return true;
					}

					return false;
				}
			}
		}

		/// <summary>
		/// 旋转线段
		/// 实际是把线段看作直角三角形,利用数学知识计算出来过旋转点(cx,cy)后
		/// 第一个点(x1,y1)的位置'在y=tg(a)*x+b的直线上距离(cx,cy)为length
		/// </summary>
		/// <param name="x1">第一个点的横坐标</param>
		/// <param name="y1">第一个点的纵坐标</param>
		/// <param name="cx">旋转点的横坐标</param>
		/// <param name="cy">旋转点的纵坐标</param>
		/// <param name="length">线段长度</param>
		/// <returns>旋转后的点</returns>
		public PointF RotateLine(float x1, float y1, float cx, float cy, double length)
		{
			// Returns the point at distance length from (x1,y1) in the direction of (cx,cy).
			// Example: (0,0) toward (3,4) with length 10 gives (6,8). If cx == x1 the division
			// gives ±infinity and the angle is ±90°. If both coordinates are equal the result is
			// NaN.
			float ptx;
			float pty;
			double tgA;

			//计算线段与X轴夹角
			tgA = Math.Atan((cy - y1) / (cx - x1));
			// Atan only covers -90°..90°, so when the target lies left of x1 the direction is
			// negated.
			if (cx < x1)
			{
				ptx = x1 - (float)(length * Math.Cos(tgA));
				pty = cx < x1 ? y1 - (float)(length * Math.Sin(tgA)) : y1 + (float)(length * Math.Sin(tgA));
			}
			else
			{
				ptx = x1 + (float)(length * Math.Cos(tgA));
				pty = cx < x1 ? y1 - (float)(length * Math.Sin(tgA)) : y1 + (float)(length * Math.Sin(tgA));
			}

			return new PointF(ptx, pty);
		}
	}
}
