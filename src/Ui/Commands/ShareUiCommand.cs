/*
 * Shows the native share sheet with a screenshot attached, anchored at the last touch position,
 * and runs the callback when sharing ends, whatever the eShareResult.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;
using LORRETEC.Core.Managers;

namespace LORRETEC.Ui.Commands
{
    public class ShareUiCommand
    {
        private Action callback;

        public ShareUiCommand(Action callback)
        {
            this.callback = callback;
        }

        public void Execute()
        {
            var shareSheet = new SocialShareSheet();
            shareSheet.AttachScreenShot();
            NPBinding.UI.SetPopoverPointAtLastTouchPosition();

            NPBinding.Sharing.ShowView(shareSheet, (eShareResult r) => { callback(); });
        }
    }
}
