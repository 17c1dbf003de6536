/*
 * Window that shows the stories for the current stage group and how many of its stages have three
 * stars. Each time it opens it reads the text resource "MemoryBox" plus the current stage number
 * and builds one block per listed stage. A stage's story appears only when it has 3 stars;
 * otherwise a localized unlock hint with the stage number appears. OnUpdate shows the up and down
 * arrows from the scroll position. Closing returns to the map scene after a game, or to the main
 * menu otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class UIMemoryBox : UIWindow
{
    int m_stageCount = 0;
    int m_3StarCount = 0;
    Dictionary<int, String> m_memoryMap=new Dictionary<int,string>();
    UILabel m_starLabel;
    UILabel m_storyLabel;
    TweenColor m_downArrowTweener;
    TweenColor m_upArrowTweener;
    public override void OnCreate()
    {
        base.OnCreate();
        AddChildComponentMouseClick("CloseBtn", OnCloseBtn);
        m_starLabel = UIToolkits.FindComponent<UILabel>(mUIObject.transform, "StarLabel");
        m_storyLabel = UIToolkits.FindComponent<UILabel>(mUIObject.transform, "StroyLabel");
        m_downArrowTweener = GetChildComponent<TweenColor>("DownArrow");
        m_upArrowTweener = GetChildComponent<TweenColor>("UpArrow");
    }
    public override void OnShow()
    {
        base.OnShow();      
        ReadData();
        m_starLabel.text = String.Format("{0}/{1}", m_3StarCount, m_stageCount);
        AudioController.PlayMusic("GameMusicJelly");
        UIScrollView view = GetChildComponent<UIScrollView>("Scroll View");
        view.ResetPosition();
    }
    private void ReadData()
    {
        // Counters and label are reset so reopening the window does not add to earlier results.
        m_3StarCount = 0;
        m_stageCount = 0;
        m_memoryMap.Clear();
        m_storyLabel.text = String.Empty;
        string total = String.Empty;
        // When the resource text is empty nothing is parsed, the label stays empty and the count
        // reads 0/0.
        string text = ResourceManager.Singleton.LoadTextFile("MemoryBox" + GlobalVars.CurStageNum);
        if (text != String.Empty)
        {
            StringReader strReader = new StringReader(text);
            string textData = strReader.ReadLine();
            while (textData != null)
            {
                // A line containing "//" anywhere is skipped whole, as is an empty line.
                if (textData.Contains("//"))
                {
                    textData = strReader.ReadLine();
                    continue;
                }
                else if (String.IsNullOrEmpty(textData))
                {
                    textData = strReader.ReadLine();
                    continue;
                }
                // The first field is a 1-based stage number and the second is its story; stage 3
                // reads StageStarArray[2].
                string[] contentArray = ResourceManager.loadTextDataFromString(textData);
                if(contentArray.Length>0)
                {
                    int lv = Convert.ToInt32(contentArray[0]);
                    if(GlobalVars.StageStarArray[lv-1]==3)
                    {
                        total += contentArray[1];
                        m_3StarCount++;
                    }
                    else
                    {
                        total += String.Format(Localization.Get("MemoryBoxUnlockText"),lv);
                    }
                    // Entries are separated by a blank line, and every entry counts toward the
                    // total whether it is unlocked or not.
                    total += "\n\n";
                    m_stageCount++;
                }
                textData = strReader.ReadLine();
            }
            strReader.Close();
        }
        // "<Br>" markers are turned into line breaks after all entries are joined.
        total = total.Replace("<Br>", "\n");
        m_storyLabel.text = total;
        // The label height is set to the printed text height so OnUpdate can tell how far the text
        // reaches.
        m_storyLabel.height = (int)m_storyLabel.printedSize.y;
    }

    public override void OnHide()
    {
        base.OnHide();

    }
    //滚动效果
    public override void OnUpdate()
    {
        base.OnUpdate();
        int labelHeight = m_storyLabel.height;
        bool upArrowShow = false;
        bool downArrowShow = false;
        // The up arrow shows when the scrolled parent sits above -35, and the down arrow shows
        // when its bottom edge (y minus label height) is below -800; with y at 0 and height 1000
        // the edge is -1000, so the down arrow shows.
        if (m_storyLabel.transform.parent.localPosition.y > -35)
        {
            upArrowShow = true;
        }
        if (m_storyLabel.transform.parent.localPosition.y - labelHeight < -800)
        {
            downArrowShow = true;
        }
        if (upArrowShow)
        {
            m_upArrowTweener.gameObject.SetActive(true);
        }
        else
        {
            m_upArrowTweener.gameObject.SetActive(false);
        }
        if (downArrowShow)
        {
            m_downArrowTweener.gameObject.SetActive(true);
        }
        else
        {
            m_downArrowTweener.gameObject.SetActive(false);
        }
    }

    public void OnCloseBtn()
    {
        // The camera move runs only when a map controller exists.
        if (MapController.Instance != null)
        {
            MapController.Instance.Map.CameraMove(false);
        }
        HideWindow();
        // When closed during the game flow, the flow switches to Map and the main scene loads;
        // otherwise the main menu is shown and map music plays.
        if (GlobalVars.CurAppFlow == TAppFlow.Game)
        {
            GlobalVars.CurAppFlow = TAppFlow.Map;
            CapsAppLaugher.Instance.changeSceneToMain(true);
        }
        else
        {
            UIWindowManager.Singleton.GetUIWindow<UIMainMenu>().ShowWindow();
            AudioController.PlayMusic("MapMusic");
        }
    }
}
