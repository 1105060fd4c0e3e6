/*
 * Builds drawing items from an untyped argument list. CreateItem switches on the requested item
 * type, unboxes seven arguments and passes them to the matching shape constructor, so every shape
 * takes the same argument layout.
 */
using System;

namespace Painter.Common
{
	/// <summary>
	/// 图像元素创建工厂
	/// </summary>
	public class ItemFactory
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public ItemFactory()
		{
		}

		/// <summary>
		/// 创建图像元素对象
		/// </summary>
		/// <param name="type">要创建的图像类型</param>
		/// <param name="ItemParam">参数对象列表</param>
		/// <returns>创建的图像元素</returns>
		public static MyItem CreateItem(ItemType type, params object[] ItemParam)
		{
			MyItem tmpItem;

			try
			{
				switch (type)
				{
					case ItemType.Line:
						// Arguments are two int coordinate pairs, then a Color, a float width and
						// a DashStyle, in that order; unboxing needs the exact boxed type, so a
						// boxed double width or long coordinate throws.
						tmpItem = new MyLine(
							(int)ItemParam[0],
							(int)ItemParam[1],
							(int)ItemParam[2],
							(int)ItemParam[3],
							(System.Drawing.Color)ItemParam[4],
							(float)ItemParam[5],
							(System.Drawing.Drawing2D.DashStyle)ItemParam[6]);
						break;
					// For a rectangle the second coordinate pair is the corner opposite the first.
					case ItemType.RectAngle:
						tmpItem = new MyRectAngle(
							(int)ItemParam[0],
							(int)ItemParam[1],
							(int)ItemParam[2],
							(int)ItemParam[3],
							(System.Drawing.Color)ItemParam[4],
							(float)ItemParam[5],
							(System.Drawing.Drawing2D.DashStyle)ItemParam[6]);
						break;
					case ItemType.Circle:
						tmpItem = new MyCircle(
							(int)ItemParam[0],
							(int)ItemParam[1],
							(int)ItemParam[2],
							(int)ItemParam[3],
							(System.Drawing.Color)ItemParam[4],
							(float)ItemParam[5],
							(System.Drawing.Drawing2D.DashStyle)ItemParam[6]);
						break;
					default:
						// An unrecognised type returns null instead of throwing.
						tmpItem = null;
						break;
				}
			}
			catch
			{
				// Any failure, such as too few arguments or a wrong boxed type, is replaced by a
				// plain Exception that carries only this message.
				throw (new System.Exception("创建图像元素实例失败！"));
			}

			return tmpItem;
		}
	}
}
