/*
 * Names the drawable shape kinds; Line is 0, Circle is 2.
 */
namespace Painter.Common
{
   public enum ItemType
   {
        Line,
       RectAngle,
       Circle
   }
    
}
