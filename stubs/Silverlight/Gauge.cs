/*
 * Stand-in for the radial gauge library's Needle, which is not served: a value, nothing drawn.
 */
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls.Gauges
{
    /// <summary>
    /// The needle of a radial gauge, pointing at its Value.
    /// </summary>
    public class Needle : RangeBase
    {
    }
}
