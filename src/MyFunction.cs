/*
 * Static helpers for planar angles and distance, delayed actions, Unix-style timestamps and timing
 * an action.
 */
using System;
using System.Collections;
using UnityEngine;

public class MyFunction
{
    /// <summary>
    /// Angle from +x in the x/y plane, negative below the axis, e.g. (0, -1) gives -90; Angle360
    /// gives 270 for it.
    /// </summary>
    static public float Angle180(Vector3 direction)
    {
        direction.z = 0;
        if (direction.y >= 0)
            return Vector3.Angle(direction, Vector3.right);
        else
            return Vector3.Angle(direction, Vector3.right) * -1;
    }
    static public float Angle360(Vector3 direction)
    {
        direction.z = 0;
        if (direction.y >= 0)
            return Vector3.Angle(direction, Vector3.right);
        else
            return 360 - Vector3.Angle(direction, Vector3.right);
    }
    static public float Distance(Vector3 pos1, Vector3 pos2)
    {
        pos1.z = 0;
        pos2.z = 0;
        return (pos1 - pos2).magnitude;
    }
    static public IEnumerator DelayDo(Action action, float DelayTime)
    {
        yield return new WaitForSeconds(DelayTime);
        action();
    }
    /// <summary>
    /// Seconds since 1970-01-01 taken as local time, truncated to an int.
    /// </summary>
    static public int ConvertDateTimeInt(DateTime time)
    {
        DateTime originTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (int)(time - originTime).TotalSeconds;
    }
    /// <summary>
    /// Logs the action's wall-clock run time in milliseconds.
    /// </summary>
    static public void PrintActionTime(Action action)
    {
        System.Diagnostics.Stopwatch timecount = new System.Diagnostics.Stopwatch();
        timecount.Start();
        action();
        timecount.Stop();

        TimeSpan sp = timecount.Elapsed;
        double si = sp.TotalMilliseconds;

        Debug.Log(si);
    }
}
