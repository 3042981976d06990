using System;
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    /// <summary>
    /// Plays a sprite sheet of rows x columns frames on the renderer's material by moving its
    /// texture offset, row by row from the top left, at framesPerSecond, looping. A callback set
    /// with SetCallbacks runs each time its frame comes up.
    /// </summary>
    [RequireComponent(typeof(Renderer))]
    public class AnimateSpriteSheet : MonoBehaviour
    {
        public class AnimateSpriteSheetCallback
        {
            public int targetRow;
            public int targetColumn;
            public Action callback;
        }

        public int columns = 1;
        public int rows = 1;
        public float framesPerSecond = 10f;

        private Material material;
        private AnimateSpriteSheetCallback[] callbacks = new AnimateSpriteSheetCallback[0];
        private int frame;
        private float frameTime;

        private void Awake()
        {
            material = GetComponent<Renderer>().material;
            material.mainTextureScale = new Vector2(1f / columns, 1f / rows);
            ShowFrame();
        }

        private void Update()
        {
            frameTime += Time.deltaTime;

            // Every frame passed is shown in turn, so no callback is skipped on a long update.
            while (frameTime >= 1f / framesPerSecond)
            {
                frameTime -= 1f / framesPerSecond;
                frame = (frame + 1) % (rows * columns);
                ShowFrame();
            }
        }

        public void SetCallbacks(params AnimateSpriteSheetCallback[] callbacks)
        {
            this.callbacks = callbacks;
        }

        private void ShowFrame()
        {
            int row = frame / columns;
            int column = frame % columns;

            // Texture coordinates start at the bottom, the sheet's first row is at the top.
            material.mainTextureOffset = new Vector2((float)column / columns, 1f - (float)(row + 1) / rows);

            for (int i = 0; i < callbacks.Length; i++)
            {
                if (callbacks[i].targetRow == row && callbacks[i].targetColumn == column)
                {
                    callbacks[i].callback();
                }
            }
        }
    }
}
