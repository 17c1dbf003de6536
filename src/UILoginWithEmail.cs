/*
 * A dialog for registering or logging in with an email and password, switching between the two
 * modes with one flag. OnCreate looks up the labels and buttons and wires the click handlers.
 * OnShow and the mode buttons call RefreshUI to show the controls for the current mode. OK starts
 * the wait window with a result handler, then makes the cloud call with the wait window's EndWait
 * as its completion.
 */
using System;
using UnityEngine;


public class UILoginWithEmail : UIWindow
{
    private UILabel m_email;
    private UILabel m_password;
    private UILabel m_message;
    private UILabel m_confirmLabel;
    private UILabel m_confirmInput;

    private UIButton m_registerBtn;
    private UIButton m_loginBtn;

    /// <summary>
    /// True means register mode and false means login mode. OnCreate sets it to true, and the
    /// LoginBtn and RegisterBtn handlers flip it.
    /// </summary>
    private bool m_bRegister;
    public UILoginWithEmail()
    {

    }
    public override void OnCreate()
    {
        base.OnCreate();
        m_email = GetChildComponent<UILabel>("EmailInput");
        m_password = GetChildComponent<UILabel>("PasswordInput");
        m_message = GetChildComponent<UILabel>("MessageLabel");
        m_confirmLabel = GetChildComponent<UILabel>("ConfirmLabel");
        m_confirmInput = GetChildComponent<UILabel>("ConfirmInput");

        m_registerBtn = GetChildComponent<UIButton>("RegisterBtn");
        m_loginBtn = GetChildComponent<UIButton>("LoginBtn");
        AddChildComponentMouseClick("OKBtn", () =>
            {
                // The message label is shown on every OK press, so both the mismatch error and the
                // cloud result text are visible.
                m_message.gameObject.SetActive(true);
                if (m_bRegister)
                {
                    // In register mode the password must match the confirm field exactly. On a
                    // mismatch only the error appears, and no wait or cloud call starts.
                    if (!m_password.text.Equals(m_confirmInput.text))
                    {
                        m_message.text = Localization.Get("PasswordConfirmError");
                        return;
                    }
                    // The wait window is started with its result handler before BindEmail runs, so
                    // the handler is in place when BindEmail receives EndWait as its completion.
                    UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWaitWithParam(5, Localization.Get("WaitRegister"),
                                (state) =>
                                {
                                    Debug.Log("Register with email, result = " + state.ToString());
                                    UIWindowManager.Singleton.GetUIWindow<UIWait>().HideWindow();
                                    if (state == KiiState.BindEmailSuccess)
                                    {
                                        HideWindow();
                                        UIWindowManager.Singleton.GetUIWindow<UILogin>().RefreshLoginUI();
                                        CloudStore.Instance.UploadArchivementData();
                                    }
                                    else
                                    {
                                        // Any result other than BindEmailSuccess is shown by using
                                        // the state's name as a localization key.
                                        m_message.text = Localization.Get(state.ToString());
                                    }
                                    // This refresh runs for every result, success or failure.
                                    UIWindowManager.Singleton.GetUIWindow<UILogin>().RefreshLoginUI();
                                }, null);
                    CloudStore.Instance.BindEmail(m_email.text, m_password.text,UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait);
                }
                else
                {
                    // Login mode follows the same wait-then-call order as registration, but
                    // handles the result differently.
                    UIWindowManager.Singleton.GetUIWindow<UIWait>().StartWaitWithParam(5, Localization.Get("WaitLogin"),
                        (state) =>
                        {
                            // This window closes on a successful login, and the wait window then
                            // stays up until both downloads finish. A failure keeps it open with the reason.
                            Debug.Log("Login with email, result = " + state.ToString());
                            if (state == KiiState.LoginSuccess)
                            {
                                HideWindow();
                                UIWindowManager.Singleton.GetUIWindow<UILogin>().RefreshLoginUI();
                                // The two downloads are nested, so achievement data is fetched
                                // only after progress data completes. Only after both does the
                                // code apply the progress, upload the achievements and close the
                                // wait.
                                CloudStore.Instance.DownloadProgressData(
                                            () =>
                                            {
                                                CloudStore.Instance.DownLoadArchivementData(
                                                    () =>
                                                    {
                                                        CloudStore.Instance.ApplyDownloadedProgressData();
                                                        CloudStore.Instance.UploadArchivementData();
                                                        UIWindowManager.Singleton.GetUIWindow<UIWait>().HideWindow();
                                                    });
                                            });
                            }
                            else
                            {
                                m_message.text = Localization.Get(state.ToString());
                                UIWindowManager.Singleton.GetUIWindow<UIWait>().HideWindow();
                            }
                        }, null); 
                    CloudStore.Instance.LoginWithEmail(m_email.text, m_password.text,UIWindowManager.Singleton.GetUIWindow<UIWait>().EndWait);
                }
               
            }
            );

        // Close only hides the window, so the typed fields and the current mode stay for the next
        // show.
        AddChildComponentMouseClick("CloseBtn", () =>
            {
                HideWindow();
            }
            );
        // Switches to login mode and relayouts the window at once.
        AddChildComponentMouseClick("LoginBtn", () =>
            {
                m_bRegister = false;
                RefreshUI();
            }
          );
        AddChildComponentMouseClick("RegisterBtn", () =>
        {
            m_bRegister = true;
            RefreshUI();
        }
         );
        // The window starts in register mode on first show.
        m_bRegister = true;
    }

    public override void OnShow()
    {
        base.OnShow();
        // RefreshUI runs on every show, so the controls match the current mode and the old message
        // is hidden.
        RefreshUI();
    }

    private void RefreshUI()
    {
        // Each mode hides its own switch button and shows the other one. The confirm field and its
        // label appear only when registering.
        if (m_bRegister)
        {
            m_registerBtn.gameObject.SetActive(false);
            m_loginBtn.gameObject.SetActive(true);
            m_confirmInput.gameObject.SetActive(true);
            m_confirmLabel.gameObject.SetActive(true);
        }
        else
        {
            m_registerBtn.gameObject.SetActive(true);
            m_loginBtn.gameObject.SetActive(false);
            m_confirmInput.gameObject.SetActive(false);
            m_confirmLabel.gameObject.SetActive(false);
        }
        // The message is hidden whenever the layout changes, and the next OK press shows it again.
        m_message.gameObject.SetActive(false);
    }

    public override void OnHide()
    {
        base.OnHide();
    }
}
