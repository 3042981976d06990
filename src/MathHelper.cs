namespace LORRETEC
{
    public static class MathHelper
    {
        /// <summary>
        /// The same angle in degrees brought into [0, 360), as Transform.eulerAngles gives it.
        /// </summary>
        public static float NormalizeАngle(float angle)
        {
            angle %= 360f;
            if (angle < 0f)
            {
                angle += 360f;
            }

            return angle;
        }
    }
}
