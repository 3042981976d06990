/*
 * Placeholder demo for disabled cloud services, adding nothing to its base class.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class CloudServicesDemo : NPDisabledFeatureDemo
	{
		#region Public API
		#endregion
	}
}
