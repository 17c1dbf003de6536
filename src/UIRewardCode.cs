/*
 * Shows a window where the player types a reward code, redeems it and reports the result. Pressing
 * OK hides the window and starts a wait with a 10 timeout and a result handler. It then sends the
 * code through LoginManager, with the wait's EndWait as the reply callback, so the handler gets
 * the outcome. A successful reply adds gold or hearts and shows a message. Showing the window
 * blurs the game area, and hiding it removes the blur.
 */
using UnityEngine;
using System;

public class UIRewardCode : UIWindow 
{
    UILabel m_msgLabel;
    UILabel m_codeLabel;
    public UIRewardCode()
    {

    }

    public override void OnCreate()
    {
        base.OnCreate();
        m_msgLabel = GetChildComponent<UILabel>("MessageLabel");
        m_codeLabel = GetChildComponent<UILabel>("CodeInput");
        AddChildComponentMouseClick("OKBtn", delegate ()
        {
            // An empty code does nothing and leaves the window open.
            if(m_codeLabel.text.Length == 0)
            {
                return;
            }
            HideWindow();
            // A code of any length other than 8 is reported as not existing without any request
            // being sent.
            if (m_codeLabel.text.Length != 8)
            {
                UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(Localization.Get("RewardCodeNotExist"));
                UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
                return;
            }
            // The handler has to be registered before the request below, so a reply passed to
            // EndWait already has somewhere to go.
            UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWaitRewardCode(10, Localization.Get("WaitForRewardCode"), delegate(RewardState state,CloudReward reward)
            {
                // Because && binds tighter than ||, this branch runs when a reward's time window
                // excludes now, or when the state is CodeNotExist.
                if (reward!=null && (DateTime.Now < reward.StartTime || DateTime.Now > reward.EndTime) || state == RewardState.CodeNotExist)
                {
                    UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(Localization.Get("RewardCodeNotExist"));
                    UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
                }
                else if (state == RewardState.CodeHasBeenUsed)
                {
                    UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(Localization.Get("RewardHasBeenUsed"));
                    UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
                }
                else if (state == RewardState.GetRewardSuccess)
                {
                    if (reward.RewardTypeValue == RewardType.Gold)
                    {
                        DataManager.Instance.addGold(Convert.ToInt32(reward.Value1));
                        UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(String.Format(Localization.Get("RewardCodeGold"), reward.Value1));
                        UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
                    }
                    else if (reward.RewardTypeValue == RewardType.Heart)
                    {
                        GlobalVars.AddHeart(Convert.ToInt32(reward.Value1));
                        UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().SetString(String.Format(Localization.Get("RewardCodeHeart"), reward.Value1, GlobalVars.HeartCount));
                        UIWindowManager.Singleton.GetUIWindow<UIMessageBox>().ShowWindow();
                    }
                    // The input is cleared only after a successful redemption.
                    m_codeLabel.text = string.Empty;
                    if (CapsConfig.EnableGA)
                    {
                        GA.API.Design.NewEvent("RewardCode:" + reward.Name, (float)Convert.ToDouble(reward.Value1));
                    }
                }
            }
            , null);
            // The code is read here after HideWindow, which is fine because the label is cleared
            // only in OnShow or on success.
            LoginManager.Instance.getRewardCode(m_codeLabel.text, UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait);
        });
        AddChildComponentMouseClick("CloseBtn", delegate ()
        {
            HideWindow();
        });
    }

    public override void OnShow()
    {
        base.OnShow();
        m_codeLabel.text = string.Empty;
        CapsApplication.Singleton.BlurGameArea(true);
    }

    public override void OnHide()
    {
        base.OnHide();
        CapsApplication.Singleton.BlurGameArea(false);
    }
}
