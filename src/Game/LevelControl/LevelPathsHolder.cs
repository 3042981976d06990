/*
 * Holds the level's inspector-set paths, which the survival generator reads by index.
 */
using UnityEngine;

using LORRETEC.Game.Model;

namespace LORRETEC.Game.LevelControl
{
	public class LevelPathsHolder : MonoBehaviour
	{
		[Header("Paths")]
		public LevelPathDescriptor[] paths;
	}
}
