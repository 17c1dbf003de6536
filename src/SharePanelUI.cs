/*
 * Shows up to three social prompts after a stage: a ranking strip among friends, a story share
 * panel, and a notice about passing a friend. A coroutine runs them in order, waiting m_waitTime,
 * and blocks on the story panel until closeStory clears m_block. m_mask stays active while a panel
 * is pending. The share buttons post the stored text through the current social platform and hide
 * the panel on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharePanelUI : MonoBehaviour
{
    public ShowSimpleUIEffect m_bottomTween;
    public ShowSimpleUIEffect m_tween;
    public UITexture[] m_friendsIcons;
    public GameObject m_mask;
    public UILabel m_bottomText;
    public UITexture m_selfIcon;
    public UITexture m_friendIcon;

    public GameObject m_friendBoard;
    public GameObject m_storyBoard;

    public UILabel m_text;
    public float m_waitTime;

    private string m_shareText;
    private string m_shareBottomText;
    private bool    m_block;
    void Awake()
    {
    }

    void onGetMyHeadPhoto(Texture2D tex)
    {
        m_selfIcon.mainTexture = tex;
    }

    void onGetFriendsHeadPhoto(Texture2D tex)
    {
        m_friendIcon.mainTexture = tex;
    }

    public void hideAll()
    {
        m_tween.gameObject.SetActive(false);
        m_bottomTween.gameObject.SetActive(false);
        m_mask.SetActive(false);
    }

    public void tryToShow()
    {
        m_bottomTween.gameObject.SetActive(false);
        m_tween.gameObject.SetActive(false);
        StartCoroutine(statrToShow());
    }

    System.Collections.IEnumerator statrToShow()
    {
        // Friends are looked up for CurStageNum - 1, the stage just finished; canShowBottom uses
        // the same level index.
        List<SocialUser> l = LoginManager.Instance.getFriendsInLevel(GlobalVars.CurStageNum - 1);

        if (canShowBottom(l))
        {
            showBottom(l);
        }

        bool hasWait = false;
        if (canShowStory())
        {
            m_mask.gameObject.SetActive(true);
            hasWait = true;
            // Only one wait is taken per run, because the friend panel skips its delay when the
            // story panel has already waited.
            yield return new WaitForSeconds(m_waitTime);
            showStory();
            m_block = true;
            // Polled every frame until closeStory clears the flag, either from the close button or
            // after a successful share.
            while (m_block)
            {
                yield return null;
            }
        }

        if (canShowFriend())
        {
            m_mask.gameObject.SetActive(true);
            if (!hasWait)
            {
                yield return new WaitForSeconds(m_waitTime);
            }
            showFriend();
        }

        m_mask.gameObject.SetActive(false);
    }

    public void closeStory()
    {
        m_tween.HideEffect(delegate()
        {
            m_tween.gameObject.SetActive(false);
            m_block = false;
        });
    }

    /// <summary>
    /// This check has a side effect: it calls setCheckRank and returns true only if LastCheckRand
    /// became smaller. A second call can therefore give a different answer.
    /// </summary>
    bool canShowFriend()
    {
        if(LoginManager.Instance.getFriendCount() <= 0)
        {
            return false;
        }

        int last = LoginManager.Instance.LastCheckRand;

        LoginManager.Instance.setCheckRank();

        if (last > LoginManager.Instance.LastCheckRand)
        {
            return true;
        }

        return false;
    }
    bool canShowStory()
    {
        // Returns false whenever AvailabeStageCount exceeds CurStageNum. Otherwise it needs full
        // login, a stage above 2, a story stage, and an unlock whose use is not an item.
        if(GlobalVars.AvailabeStageCount > GlobalVars.CurStageNum)
        {
            return false;   
        }

        return LoginManager.Instance.IsFullLogin && GlobalVars.CurStageNum > 2 && GlobalVars.CurStageData.IsStoryStage == 1
            && !(GlobalVars.m_unlockData.m_useage == UnlockUseage.item);
    }

    /// <summary>
    /// Requires at least four friends, with at most two scoring above the player's progress. It
    /// fills m_sortValue, which showBottom sorts by. Example: five friends with two scoring higher
    /// shows the strip, while a third higher score returns false early.
    /// </summary>
    bool canShowBottom(List<SocialUser> l)
    {
        if(l.Count <= 3)
        {
            return false;
        }

        int count = 0;
        int curLevel = GlobalVars.CurStageNum - 1;
        int mscore = GameLogic.Singleton.GetProgress();
        for (int i = 0; i < l.Count; i++)
        {
            l[i].m_sortValue = l[i].m_levelDict[curLevel].m_score;

            if(l[i].m_sortValue > mscore)
            {
                count++;
                if(count > 2)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Orders friends by descending m_sortValue.
    /// </summary>
    int sortSocialUser(SocialUser s1, SocialUser s2)
    {
        return s2.m_sortValue - s1.m_sortValue;
    }

    void showStory()
    {
        m_storyBoard.SetActive(true);
        m_friendBoard.SetActive(false);

        m_selfIcon.mainTexture = LoginManager.Instance.SelfIcon;
        m_text.text = Localization.Get("SocialShareStory");
        m_shareText = Localization.Get("SocialShareRankNotFirst");

        m_tween.gameObject.SetActive(true);
        m_tween.ShowEffect();
    }

    void showFriend()
    {
        m_storyBoard.SetActive(false);
        m_friendBoard.SetActive(true);

        m_selfIcon.mainTexture = LoginManager.Instance.SelfIcon;
        // Uses LastCheckRand, as updated by canShowFriend, to index m_kiiFriends.
        string id = LoginManager.Instance.m_kiiFriends[LoginManager.Instance.LastCheckRand].m_userId;
        SocialUser s =  LoginManager.Instance.getFriendByID(id);
        m_friendIcon.mainTexture = s.Icon;

        string str = Localization.Get("SocialShareRankFirst");
        str = string.Format(str, s.Name);

        m_shareText = Localization.Get("SocialShareFirstInFriends");
        m_shareText = string.Format(m_shareText, s.Name);

        m_text.text = str;

        m_tween.gameObject.SetActive(true);
        m_tween.ShowEffect();
    }

    void showBottom(List<SocialUser> l)
    {
        l.Sort(sortSocialUser);

        int selfIndex = 0;
        int score = GameLogic.Singleton.GetProgress(); 

        // Terminates because canShowBottom guaranteed at most two friends above the player.
        while (l[selfIndex].m_sortValue > score)
        {
            ++selfIndex;
        }

        int sourceCount = 0;
        int targetCount = 0;

        // Places the player at selfIndex and holds targetCount back by one there, so no friend is
        // skipped. Example with selfIndex 1 and four slots: l[0], self, l[1], l[2].
        for (; sourceCount < m_friendsIcons.Length; sourceCount++)
        {
            if (sourceCount == selfIndex)
            {
                m_friendsIcons[sourceCount].mainTexture = LoginManager.Instance.SelfIcon;
                targetCount--;
            }
            else
            {
                m_friendsIcons[sourceCount].mainTexture = l[targetCount].Icon;
            }

            ++targetCount;
           
        }
        // The rank shown is selfIndex + 1, one more than the number of friends ranked above the
        // player.
        m_bottomText.text = string.Format(Localization.Get("SocialShareCompleted"), score, selfIndex + 1); 

        m_shareBottomText = Localization.Get("SocialShareRanking");
        m_shareBottomText = string.Format(m_shareBottomText, selfIndex + 1);

        m_bottomTween.gameObject.SetActive(true);
        m_bottomTween.ShowEffect();
    }

    void Update()
    {
    }

    public void onClickShareBottom()
    {
        // The callback hides the bottom strip only when sharing succeeds.
        SocialManager.Instance.CurrentPlatform.share(string.Empty, m_shareBottomText, onShareBottomFinish);
    }
    public void onClickShare()
    {
        SocialManager.Instance.CurrentPlatform.share(string.Empty, m_shareText, onShareFinish);
    }

    void onShareBottomFinish(bool success)
    {
        if (success)
        {
            m_bottomTween.HideEffect(null);
        }
    }

    /// <summary>
    /// closeStory also clears m_block, so a successful share lets the coroutine go on to the friend
    /// check.
    /// </summary>
    void onShareFinish(bool success)
    {
        if (success)
        {
            this.closeStory();
        }
    }
}
