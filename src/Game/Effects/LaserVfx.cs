/*
 * Draws one or more line renderers between two moving transforms and can scroll their texture.
 * StartEffect sets the ends and shows the lines. Update then refits each line every frame and,
 * when effectTime is not -1, counts down and hides the lines once time runs out. StopEffect acts
 * only after the countdown has reached zero; with effectTime -1 that is always true, because
 * timeLeft is then -1.
 */
using UnityEngine;

namespace LORRETEC.Game.Effects
{
    public class LaserVfx : MonoBehaviour
    {
        #region Variables

        public LineRenderer[] lineRenderers;
        public bool animatedEffect;
        public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);

        [Tooltip("-1 is infinite")]
        public float effectTime = -1;


        private Transform start;
        private Transform end;
        private bool working;

        private Vector2 uvOffset = Vector2.zero;
        private float timeLeft;

        #endregion


        #region MonoBehaviour

        private void OnEnable()
        {
            StopEffect();
        }

        private void Update()
        {
            // If either end has been destroyed, the lines keep their last positions and the
            // countdown pauses.
            if (!working || start == null || end == null)
            {
                return;
            }

            if (animatedEffect)
            {
                // The offset moves against the rate; a rate of (1, 0) shifts the texture by -1 in
                // u each second.
                uvOffset -= (uvAnimationRate * Time.deltaTime);
            }

            foreach (LineRenderer lineRenderer in lineRenderers)
            {
                lineRenderer.SetPosition(0, start.position);
                lineRenderer.SetPosition(1, end.position);
                if (animatedEffect)
                {
                    // Renderer.materials gives this renderer its own material copies, so the
                    // scroll does not change other renderers that share the material.
                    lineRenderer.materials[0].SetTextureOffset("_MainTex", uvOffset);
                }
            }

            if (effectTime != -1)
            {
                timeLeft -= Time.deltaTime;
                if (timeLeft <= 0)
                {
                    StopEffect();
                }
            }
        }

        #endregion

        #region Public Methods

        public void StartEffect(Transform start, Transform end)
        {
            this.start = start;
            this.end = end;
            working = true;
            SetEnableAll(true);
            timeLeft = effectTime;
        }

        public void StopEffect()
        {
            if (timeLeft <= 0)
            {
                start = null;
                end = null;
                working = false;
                SetEnableAll(false);
            }
        }

        private void SetEnableAll(bool enable)
        {
            foreach (LineRenderer lineRenderer in lineRenderers)
            {
                lineRenderer.enabled = enable;
            }
        }

        #endregion
    }
}
