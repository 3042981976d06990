using System;

namespace LORRETEC.Game.Model
{
    /// <summary>
    /// One bit a path: the generators give path i the value 2 to the power i.
    /// </summary>
    [Flags]
    public enum AllowedPathType
    {
        A = 1,
        B = 2,
        C = 4,
        D = 8
    }
}
