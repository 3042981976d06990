/*
 * Placeholder demo for the disabled billing feature, adding nothing to its base class.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class BillingDemo : NPDisabledFeatureDemo 
	{
		#region Public API
		#endregion
	}
}
