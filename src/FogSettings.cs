/*
 * Asset of fog keyframes sorted by ascending distance, with a static lookup that blends the two
 * keyframes around a distance.
 */
using UnityEngine;

public class FogSettings : ScriptableObject
{
    public FogSettingData[] mDatas;
    /// <summary>
    /// One shared result object is reused by every call, so a returned value is overwritten by the
    /// next call.
    /// </summary>
    private static FogSettingData temp_return;

    public static FogSettingData GetInterpValue(float distance, FogSettingData[] ordered_list)
    {
        if (temp_return == null)
        {
            temp_return = new FogSettingData();
        }
        if (ordered_list == null || ordered_list.Length == 0)
        {
            temp_return.enable = false;
            return temp_return;
        }
        // Ends as the last keyframe whose distance is strictly below the query. The loop stops at
        // the first one that is not below, which relies on the ascending order.
        int index = -1;
        for (int i = 0; i < ordered_list.Length; i++)
        {
            if (ordered_list[i].distance < distance)
            {
                index = i;
            }
            else
            {
                break;
            }
        }
        // Distances at or below the first keyframe report fog as disabled.
        if (index == -1)
        {
            temp_return.enable = false;
            return temp_return;
        }
        if (index == ordered_list.Length - 1)
        {
            // Past the last keyframe, the keyframe object from the list itself is returned, so any
            // change a caller makes alters the asset data.
            return ordered_list[ordered_list.Length - 1];
        }
        FogSettingData keyframe = ordered_list[index];
        FogSettingData nextKeyframe = ordered_list[index + 1];
        float percent = Utils.CalInterpPercent(keyframe.distance, nextKeyframe.distance, distance);
        temp_return.color.a = Utils.CalInterpValue(keyframe.color.a, nextKeyframe.color.a, percent);
        temp_return.color.r = Utils.CalInterpValue(keyframe.color.r, nextKeyframe.color.r, percent);
        temp_return.color.g = Utils.CalInterpValue(keyframe.color.g, nextKeyframe.color.g, percent);
        temp_return.color.b = Utils.CalInterpValue(keyframe.color.b, nextKeyframe.color.b, percent);
        temp_return.fog_start = Utils.CalInterpValue(keyframe.fog_start, nextKeyframe.fog_start, percent);
        temp_return.fog_end = Utils.CalInterpValue(keyframe.fog_end, nextKeyframe.fog_end, percent);
        // Colour channels and the fog range are blended, but enable comes from the lower keyframe,
        // and distance is never written.
        temp_return.enable = keyframe.enable;
        return temp_return;
    }
}
