/*
 * Names the mouse interaction modes, with Free as zero.
 */
namespace Painter
{
    public enum ClickState : int
    {
        Free = 0,
        /// <summary>
        /// Implicitly 1, so the busy modes run 1 to 3.
        /// </summary>
        DrawBusy,
        MoveBusy,
        RotateBusy
    }
}
