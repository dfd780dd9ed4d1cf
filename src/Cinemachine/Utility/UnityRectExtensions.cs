using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Utility extenions to Rect and its ilk.
    /// </summary>
    public static class UnityRectExtensions
    {
        /// <summary>
        /// Inflate or deflate a rect by a vector
        /// </summary>
        /// <param name="r">The Rect on which to operate</param>
        /// <param name="delta">The dimensional change, in all 4 directions</param>
        /// <returns>The inflated or deflated Rect</returns>
        public static Rect Inflated(this Rect r, Vector2 delta)
        {
            // Delta is applied on both sides, so the size changes by twice delta. A 10-wide rect
            // with delta.x 1 starts 1 earlier and is 12 wide; a negative delta shrinks it.
            return new Rect(r.xMin - delta.x, r.yMin - delta.y,
                r.width + delta.x * 2, r.height + delta.y * 2);
        }
    }
}
