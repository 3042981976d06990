/*
 * Holds a level's inspector-set data: round-period counts for each difficulty (Easy, Normal, Hard,
 * ZombiED) and the level's care package descriptors, with no logic of its own.
 */
using UnityEngine;
using LORRETEC.Game.Model;

namespace LORRETEC.Game.LevelControl
{
	public class LevelCarePackagesHolder : MonoBehaviour
	{
		[Header("Number Of Rounds In Period")]
		[Tooltip("Every this # of rounds the care packages could increase if redeemed")]
		public int numberOfRoundsInPeriodEasy;
		[Tooltip("Every this # of rounds the care packages could increase if redeemed")]
		public int numberOfRoundsInPeriodNormal;
		[Tooltip("Every this # of rounds the care packages could increase if redeemed")]
		public int numberOfRoundsInPeriodHard;
		[Tooltip("Every this # of rounds the care packages could increase if redeemed")]
		public int numberOfRoundsInPeriodZombiED;

		/// <summary>
		/// Array order and length come straight from the inspector, and nothing here checks them.
		/// </summary>
		[Header("Care Packages")]
		public CarePackageDescriptor[] carePackages;
	}
}
