/*
 * Holds a single GameObject reference as a navigation entry.
 */
using UnityEngine;

namespace LORRETEC.Core.Models
{
    public class NavigationItem
    {
        public GameObject gameObject;
    }
}
