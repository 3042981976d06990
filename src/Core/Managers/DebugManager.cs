/*
 * Collects each message passed to DisplayOnScreen into one private log string, followed by a
 * newline.
 */
using UnityEngine;


namespace LORRETEC.Core.Managers
{
    public class DebugManager : MonoBehaviour
    {
        public DebugManager()
        {
            this.Log = string.Empty;
        }

        private string Log { get; set; }
                
        public void DisplayOnScreen(string message)
        {
            // The log only grows; nothing here clears it.
            this.Log += message + "\n";
        }

        void OnGUI()
        {
            if (Log != null && !string.IsNullOrEmpty(Log))
            {
            }
        }
    }
}  
