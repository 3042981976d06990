// Stand-in for Voxel Busters' VoxelBusters.Utility helpers (not the real plug-in): GetPrintableString and the
// GUIScrollView the address book demo declares.
using UnityEngine;

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string GetPrintableString(this string value)
        {
            return value ?? "NULL";
        }
    }

    public class GUIScrollView : MonoBehaviour
    {
    }
}
