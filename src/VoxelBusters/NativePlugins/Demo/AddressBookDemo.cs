/*
 * Declares layout settings and storage for a contact list demo of a disabled native feature.
 * Nothing shown here reads or fills them.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo 
	{
		#region Fields

		private	float 						m_eachRowHeight		= 150f;

		private int							m_maxContactsToRender = 50;

		private	float 						m_eachColumnWidth;

		private	AddressBookContact[]		m_contactsInfo;

		private Texture[]					m_contactPictures;

		private GUIScrollView				m_contactsScrollView;

		#endregion
	}
}
