using UnityEngine;

/// <summary>
/// Small maths helpers shared by combat, map and minigame code.
/// </summary>
public static class MathUtils
{
    /// <summary>
    /// Unsigned angle in degrees between two unit vectors, from 0 to 180. The vectors are not
    /// normalised here, so pass normalised ones.
    /// </summary>
    public static float QuickAngle(Vector3 a_from, Vector3 a_to)
    {
        float dot = Mathf.Clamp(Vector3.Dot(a_from, a_to), -1.0f, 1.0f);
        return Mathf.Acos(dot) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Wraps an angle into the range 0 (inclusive) to 360 (exclusive). For example -34 gives 326.
    /// </summary>
    public static float WrapDegrees(float a_degrees)
    {
        float wrapped = a_degrees % 360.0f;
        if (wrapped < 0.0f)
        {
            wrapped += 360.0f;
        }

        return wrapped;
    }

    /// <summary>
    /// Letter for a zero-based index: 0 is 'A', 1 is 'B', and so on.
    /// </summary>
    public static char IntToChar(int a_value)
    {
        return (char)('A' + a_value);
    }
}
