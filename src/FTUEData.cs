/*
 * Plain data record holding a picture and dialog text with their placements, a from/to position
 * pair, highlight settings and positions, a target object name and an optional callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class FTUEData
{
    public string headImage;//左侧Cookie图
    public string dialog;//对话文本内容
    public int picturePos = 9;//左侧Cookie图显示位置
    public string pic_prefab;
    public Position from;
    public Position to;
    public bool bHighLightBackground;//背景呈现灰色
    public bool bHighLightBlock;//背景呈现亮色
    public List<Position> highLightPosList;
    public int dialogPos;

    public string pointToGameObject;
    public bool bIsHighLightInMap; 
    public System.Action actionSpecialFuncition;//增加调用方法
}
