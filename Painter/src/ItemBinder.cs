/*
 * Lets a drawing file deserialize only array lists, the three shape classes, colors and dash
 * styles, matched by full type name; any other type name stops the read with an exception.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace Painter.Common
{
	/// <summary>
	/// 打开画图文件时只读出图像元素及其颜色、样式
	/// </summary>
	public class ItemBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// The assembly name is ignored, so only the full type name has to match.
			foreach (Type type in new Type[] { typeof(ArrayList), typeof(MyLine), typeof(MyRectAngle), typeof(MyCircle), typeof(Color), typeof(DashStyle) })
				if (type.FullName == typeName)
					return type;
			throw new SerializationException("画图文件中不能有类型 " + typeName);
		}
	}
}
