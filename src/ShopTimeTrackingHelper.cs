/*
 * Static lookup tables for punch types, location codes and time-off types.
 */
using System.Web.UI;

namespace ShopTimeTracking.Controllers
{
    public static class ShopTimeTrackingHelper
    {
        /// <summary>
        /// Each row pairs a stored value at index 0 with its display label at index 1.
        /// </summary>
        public static readonly string[,] PunchTypes =
        {
            {"ShiftIn", "Begin Shift"},
            {"ShiftOut", "End Shift"},
        };
        public static readonly string[] Locations =
        {
            "FAB",
            "SHP",
            "UM"
        };
        public static readonly string[,] TimeOffTypes =
        {
            {"1", "Vacation"},
            {"2", "Sick"},
            {"3", "Personal"},
        };
    }
}
