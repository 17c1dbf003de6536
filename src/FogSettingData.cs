/*
 * Serializable fog keyframe: at one distance, whether fog is on, plus its colour and range.
 */
using System;
using UnityEngine;

[Serializable]
public class FogSettingData
{
    public float distance;
    public bool enable;
    public Color color;
    public float fog_start;
    public float fog_end;
}
