// Stand-in for Voxel Busters' demo support types (not the real plug-in): the base class of the disabled-feature
// demos and the contact record the address book demo declares.
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class AddressBookContact
    {
    }
}

namespace VoxelBusters.NativePlugins.Demo
{
    public class NPDisabledFeatureDemo : MonoBehaviour
    {
    }
}
