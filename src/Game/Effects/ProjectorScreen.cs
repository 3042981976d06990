/*
 * Cycles a text mesh through a list of strings, advancing one entry each time the sprite-sheet
 * animation reaches either of two frames. Start shows the first string at once and registers
 * SetNewValue for the frames at row 2 column 2 and row 0 column 4.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public class ProjectorScreen : MonoBehaviour
    {
        public TextMesh textMesh;
        public AnimateSpriteSheet animateSpriteSheet;
        public string[] strings;

        private int nextIndex;

        // Use this for initialization
        void Start()
        {
            nextIndex = 0;
            SetNewValue();
            animateSpriteSheet.SetCallbacks(new AnimateSpriteSheet.AnimateSpriteSheetCallback()
            {
                targetRow = 2,
                targetColumn = 2,
                callback = SetNewValue
            },
            new AnimateSpriteSheet.AnimateSpriteSheetCallback()
            {
                targetRow = 0,
                targetColumn = 4,
                callback = SetNewValue
            });
        }

        void SetNewValue()
        {
            // The index wraps after the last entry, so with three strings the shown indexes run 0,
            // 1, 2, 0. An empty array throws here.
            textMesh.text = strings[nextIndex];
            nextIndex++;

            if (nextIndex >= strings.Length)
            {
                nextIndex = 0;
            }
        }
    }
}
