// Stand-in for Voxel Busters' native utility, sharing and UI services (not the real plug-in): store links and
// share sheets are logged and kept for tests to read; the share view closes at once.
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public class Utility
    {
        public List<string> OpenedStoreLinks { get; } = new List<string>();

        public void OpenStoreLink(string applicationId)
        {
            OpenedStoreLinks.Add(applicationId);
            Debug.Log("NPBinding.Utility.OpenStoreLink: " + applicationId);
        }
    }

    public enum eShareResult
    {
        CLOSED
    }

    public class SocialShareSheet
    {
        public bool HasScreenShot { get; private set; }

        public void AttachScreenShot()
        {
            HasScreenShot = true;
        }
    }

    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult result);

        public List<SocialShareSheet> ShownSheets { get; } = new List<SocialShareSheet>();

        public void ShowView(SocialShareSheet sheet, SharingCompletion onCompletion)
        {
            ShownSheets.Add(sheet);
            Debug.Log("NPBinding.Sharing.ShowView (screenshot: " + sheet.HasScreenShot + ")");
            onCompletion?.Invoke(eShareResult.CLOSED);
        }
    }

    public class UI
    {
        public bool PopoverAtLastTouch { get; private set; }

        public void SetPopoverPointAtLastTouchPosition()
        {
            PopoverAtLastTouch = true;
        }
    }
}
