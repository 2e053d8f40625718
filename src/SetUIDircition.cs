/*
 * Static helpers that lay items out on a circular arc around a viewer. They give the angle an item
 * fills at a distance, rotate a 2D vector, and compute the position and Y rotation of an item on
 * the arc. The arc is shifted so the item at angle 0 sits at the origin.
 */
using UnityEngine;
public class SetUIDircition
{
    public static float GetAngle(float dis, float size)
    {
        // Full angle in radians that an object of width size fills at distance dis: twice the
        // half-angle atan((size/2)/dis).
        return Mathf.Atan2(size / 2, dis) * 2;
    }

    /// <summary>
    /// Rotates original by angle.
    /// </summary>
    public static Vector2 GetPosition(Vector2 original, float angle)
    {
        float cos = Mathf.Cos(angle);
        float sin = Mathf.Sin(angle);
        return new Vector2(original.x * cos + sin * original.y, original.y * cos - original.x * sin);
    }

    public static PosAndRot GetPosition(float dis, float singleAngle, int count, int idx, float pos_y = 0)
    {
        // Centres count items around zero: with count 3, idx 0, 1 and 2 give -singleAngle, 0 and
        // +singleAngle.
        float angle = singleAngle * (count - 1 - idx * 2) / -2;
        float cos = Mathf.Cos(angle);
        float sin = Mathf.Sin(angle);
        PosAndRot posAndRot = new PosAndRot();
        Vector2 p = new Vector2(sin, cos) * dis;
        // Subtracting dis puts the angle-0 item at z 0, with z = dis*cos - dis; every other item
        // curves toward negative z.
        posAndRot.Position = new Vector3(p.x, pos_y, p.y - dis);
        float angleRes = Mathf.Atan2(p.x, p.y);
        // Converted to degrees, the item's yaw equals its placement angle, so it faces along the
        // radius.
        posAndRot.EulerAngle = new Vector3(0, angleRes * 180 / 3.14159f, 0);
        return posAndRot;
    }

    public static PosAndRot GetPosition(float dis, float totalAngle, float pos_y = 0)
    {
        float cos = Mathf.Cos(totalAngle);
        float sin = Mathf.Sin(totalAngle);
        PosAndRot posAndRot = new PosAndRot();
        Vector2 p = new Vector2(sin, cos) * dis;
        posAndRot.Position = new Vector3(p.x, pos_y, p.y - dis);
        float angleRes = Mathf.Atan2(p.x, p.y);
        posAndRot.EulerAngle = new Vector3(0, angleRes * 180 / 3.14159f, 0);
        return posAndRot;
    }

    public static Vector3 GetRotation(Vector3 p)
    {
        // Yaw in degrees that points along p in the XZ plane; y is ignored.
        float angleRes = Mathf.Atan2(p.x, p.z);
        return new Vector3(0, angleRes * 180 / 3.14159f, 0);
    }

    public static Vector3 GetRotation(float x, float z)
    {
        float angleRes = Mathf.Atan2(x, z);
        return new Vector3(0, angleRes * 180 / 3.14159f, 0);
    }
}

/// <summary>
/// Position and euler angles of an item placed on the arc.
/// </summary>
public class PosAndRot
{
    public Vector3 Position;
    public Vector3 EulerAngle;
}
