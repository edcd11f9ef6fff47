/*
 * Drives the email sign-in, sign-up, password change and password reset screens of an NGUI menu
 * against Kii Cloud. Public methods are UI entry points: each validates UIInput values locally
 * and, on the first failure, shows an Arabic message through ArabicFixer.Fix and returns.
 * Otherwise it starts the NetworkLoadingBehaviour spinner and issues an asynchronous KiiUser call,
 * whose callback ends the spinner and reports the outcome through GlobalGameObject.game.
 * ValidateInputFormAndRegister does not create a new user; it runs a chain: ConnectEmail attaches
 * the email to the current user, ChangeDefPassword replaces the default password, and login signs
 * in again. A successful sign-in stores the token, loads and saves player data and returns to the
 * main menu.
 */
using ArabicSupport;
using KiiCorp.Cloud.Storage;
using UnityEngine;

public class ManualRegisterationManager : MonoBehaviour
{
    /// <summary>
    /// Panel on this same GameObject, cached in Awake; the whole window is shown or hidden by
    /// setting its alpha, not by deactivating it.
    /// </summary>
    private UIPanel ManualRegPanel;
    public NGUIMenuBehaviour MainMenu;
    public NGUISettingsBehaviour nguiSettingBeh;
    public MenuManager menuMng;
    public GameObject SignupForm;
    public GameObject LoginForm;
    /// <summary>
    /// Tweened panels shown and hidden with Toggle; ResetPasswordPanel is toggled after a reset
    /// email is sent, and ChangePasswordPanel after a successful change.
    /// </summary>
    public TweenAlpha ChangePasswordPanel;
    public TweenAlpha ResetPasswordPanel;

    // Use this for initialization
    private void Awake()
    {
        ManualRegPanel = GetComponent<UIPanel>();
    }

    /// <summary>
    /// Refuses to open when the game flags an outdated version, or when dataRefreshed is false,
    /// which is treated as a failed connection; otherwise the window always opens on the login
    /// form.
    /// </summary>
    public void OpenManualRegisterationWindow()
    {
        if (GlobalGameObject.game.outdatedVersion)
        {
            GlobalGameObject.game.PromptForUpdate();
            return;
        }
        if (!GlobalGameObject.game.dataRefreshed)
        {
            Debug.LogError("1");
            GlobalGameObject.game.ShowMessage("Failed to connect, please make sure you have an internet connection");
            return;
        }
       
        ManualRegPanel.alpha = 1f;
        SwitchToLoginForm();
    }

    public void BackToHome()
    {
        ManualRegPanel.alpha = 0;
        menuMng.GetComponent<MenuManager>().ChangeMenu(MainMenu);
    }

    /// <summary>
    /// Forms are switched by widget alpha only, so both stay active and exactly one of the two is
    /// visible after either call.
    /// </summary>
    public void SwitchToSignUpForm()
    {
        SignupForm.GetComponent<UIWidget>().alpha = 1;
        LoginForm.GetComponent<UIWidget>().alpha = 0;
    }

    public void SwitchToLoginForm()
    {
        SignupForm.GetComponent<UIWidget>().alpha = 0;
        LoginForm.GetComponent<UIWidget>().alpha = 1;
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive returns only active UIInput components under
    /// Parent, nested ones included, and each found input is cleared.
    /// </summary>
    public void ResetFields(GameObject Parent)
    {
        UIInput[] allInput = Parent.GetComponentsInChildren<UIInput>();
        foreach (UIInput input in allInput)
        {
            if (input != null)
                input.Clear();
        }
    }

    /// <summary>
    /// Checks run in order, empty fields then email shape, and stop at the first failure; only when
    /// both pass is the spinner started, and login's callback ends it.
    /// </summary>
    public void Login(UIInput email, UIInput password)
    {
        if (email.value == string.Empty || password.value == string.Empty)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك قم بملئ جميع الفراغات المطلوبة"));
            return;
        }
        if (!ValidateEmail(email.value))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك أدخل بريد الكتروني صحيح"));
            return;
        }
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        login(email.value, password.value);
    }

    /// <summary>
    /// Validation order is empty fields, email shape, confirmation match, then length; a password
    /// of exactly 6 characters passes because only lengths below 6 are refused. The user name goes
    /// through ArabicFixer.Fix before it becomes the display name.
    /// </summary>
    public void ValidateInputFormAndRegister(UIInput email, UIInput password, UIInput passwordConfirm, UIInput userName)
    {
        if (email.value == string.Empty || password.value == string.Empty || passwordConfirm.value == string.Empty || userName.value == string.Empty)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك قم بملئ جميع الفراغات المطلوبة"));
            return;
        }
        if (!ValidateEmail(email.value))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك أدخل بريد الكتروني صحيح"));
            return;
        }
        if (!ValidatePasswordMatch(password.value, passwordConfirm.value))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("كلمات المرور غير متطابقة"));
            return;
        }
        if (password.value.Length < 6)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("كلمة المرور يجب أن تكون أكثر من 6 أحرف أو أرقام"));
            return;
        }
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        ConnectEmail(email.value, password.value, ArabicFixer.Fix(userName.value));
    }

    private bool ValidateEmail(string email)
    {
        if (!email.Contains("@") || !email.Contains("."))
        {
            return false;
        }
        if (email.IndexOf("@") > email.LastIndexOf("."))
        {
            return false;
        }
        if (email.LastIndexOf(".") == email.Length - 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Ordinal string equality; CheckAndChangePassword also reuses it to refuse a new password
    /// equal to the old one.
    /// </summary>
    private bool ValidatePasswordMatch(string pass, string passConfirm)
    {
        if (pass != passConfirm)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// First sign-up step: attaches an email identity and display name to KiiUser.CurrentUser, so a
    /// current user must already exist. On success the spinner is not ended here; it keeps running
    /// through ChangeDefPassword and is ended by login's callback. Errors whose message contains
    /// "Conflict" get one message, all others a second one.
    /// </summary>
    private void ConnectEmail(string email, string password, string Dname)
    {
        IdentityData.Builder identityBuilder = IdentityData.Builder.CreateWithEmail(email);
        IdentityData identity = identityBuilder.Build();
        UserFields mine = new UserFields();
        mine.Displayname = Dname;

        KiiUser.CurrentUser.Update(identity, mine, (registeredUser, e) =>
       {
           //Register Failed
           if (e != null)
           {
               NetworkLoadingBehaviour.Instance.EndLoading();
               Debug.LogError(e);
               if (e.Message.Contains("Conflict"))
               {
                   GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("الايميل مستخدم بالفعل"));
               }
               else
               {
                   GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("خطأ بالايميل أو كلمة المرور"));
               }
               return;
           }
           ChangeDefPassword(password,Dname);
       });
    }

    private void RegWithEmail(string email, string password, string Dname, string username = null)
    {
        KiiUser.Builder builder = KiiUser.BuilderWithEmail(email);
        if (username != null)
        {
            builder.SetName(username);
        }
        KiiUser newUser = builder.Build();

        newUser.Register(password, (registeredUser, e) =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            //Register Failed
            if (e != null)
            {
                Debug.LogError(e);
                if (e.Message.Contains("Conflict"))
                {
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("الايميل مستخدم بالفعل"));
                }
                else
                {
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("خطأ بالايميل أو كلمة المرور"));
                }
                return;
            }

            PlayerPrefs.SetString("token", (string)registeredUser.GetAccessTokenDictionary()["access_token"]);
            GlobalGameObject.game.email = registeredUser.Email;
            GlobalGameObject.game.kiiManager.LoadMyData();
            GlobalGameObject.game.Save();
            Debug.Log("successsssssss");
            SwitchToLoginForm();
            BackToHome();
            PlayerPrefs.SetString("openedOnce", "true");
        });
    }

    /// <summary>
    /// Final step of both sign-in paths. On success it stores KiiUser.AccessToken under the "token"
    /// PlayerPrefs key, copies the user's email into the game state, loads then saves player data,
    /// returns to the main menu and sets "openedOnce". Any error gets the same single message
    /// whatever its cause.
    /// </summary>
    private void login(string email, string password)
    {
        KiiUser.LogIn(email, password, (user, e) =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (e != null)
            {
                Debug.LogError(e);
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("البيانات غير صحيحة"));
                return;
            }

            PlayerPrefs.SetString("token", KiiUser.AccessToken);
            GlobalGameObject.game.email = user.Email;
            GlobalGameObject.game.kiiManager.LoadMyData();
            GlobalGameObject.game.Save();
            Debug.Log("signeeeeeeeeeeeeeeeeeeeeeed");
            BackToHome();
            PlayerPrefs.SetString("openedOnce", "true");
        });
    }

    /// <summary>
    /// Checks stop at the first failure: empty fields, new versus confirmation, minimum length 6,
    /// then new must differ from old. The confirmation is sent as the new password, since the two
    /// are equal by this point, and the inputs can be cleared right after the call because their
    /// values were already copied as strings.
    /// </summary>
    public void CheckAndChangePassword(UIInput oldPassword, UIInput newPassword, UIInput confirmPassword)
    {
        if (oldPassword.value == string.Empty || newPassword.value == string.Empty || confirmPassword.value == string.Empty)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك قم بملئ جميع الفراغات المطلوبة"));
            return;
        }
        if (!ValidatePasswordMatch(newPassword.value, confirmPassword.value))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("كلمات المرور الجديدة غير متطابقة"));
            return;
        }
        if (newPassword.value.Length < 6 || confirmPassword.value.Length < 6)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("كلمة المرور يجب أن تكون أكثر من 6 أحرف أو أرقام"));
            return;
        }
        if (ValidatePasswordMatch(newPassword.value, oldPassword.value))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("كلمة المرور الجديدة لابد أن تكون مختلفة عن كلمة المرور السابقة"));
            return;
        }
        changePassword(oldPassword.value, confirmPassword.value);
        oldPassword.Clear();
        newPassword.Clear();
        confirmPassword.Clear();
        NetworkLoadingBehaviour.Instance.StartLoading(false);
    }

    /// <summary>
    /// Only the email field is checked here, empty first and then shape; the spinner starts only
    /// when both pass and is ended in ResetPassword's callback.
    /// </summary>
    public void CheckAndResetPassword(UIInput email)
    {
        if (email.value == string.Empty)
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك قم بإدخال البريد الاكتروني الخاص بك"));
            return;
        }
        if (!ValidateEmail(email.value))
        {
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك أدخل بريد الكتروني صحيح"));
            return;
        }
        NetworkLoadingBehaviour.Instance.StartLoading(false);
        ResetPassword(email.value);
    }

    /// <summary>
    /// Asks Kii to send a reset by email. An error whose message contains "Requested entity not
    /// found" gets its own message, every other error a second one; on success a notice is shown
    /// and the reset panel is toggled.
    /// </summary>
    public void ResetPassword(string email)
    {
        KiiUser.ResetPassword(email, KiiUser.NotificationMethod.EMAIL, (e) =>
        {
            NetworkLoadingBehaviour.Instance.EndLoading();
            if (e != null)
            {
                if (e.Message.Contains("Requested entity not found"))
                {
                    Debug.Log(e.Message);
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("هذا البريد الاكتروني غير مسجل من قبل"));
                }
                else
                {
                    Debug.Log(e.Message);
                    GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("من فضلك أدخل بريد الكتروني صحيح"));
                }
                return;
            }
            Debug.Log("Reset email sent");
            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("لقد تم ارسال كلمة مرور مؤقتة إلي بريدك الالكتروني يمكنك أن تغيرها من قائمة الاعدادات فيما بعد"));

            ResetPasswordPanel.Toggle();
        });
    }

    /// <summary>
    /// Opening needs Photon connected, data refreshed and the device reporting some internet
    /// reachability; if any of the three is missing, a message is shown and the panel is left as it
    /// is.
    /// </summary>
    public void OpenChangePasswordPanel()
    {


        if (!GlobalGameObject.game.photonManager.connected || !GlobalGameObject.game.dataRefreshed || Application.internetReachability == NetworkReachability.NotReachable)
        {
            GlobalGameObject.game.ShowMessage("You must be online to logout");
            return;
        }
        ChangePasswordPanel.Toggle();
    }

    /// <summary>
    /// KiiUser.ChangePassword takes the new password first and the old one second. Any error gets
    /// one fixed message; on success the panel is toggled and nguiSettingBeh.LogoutEmail is called,
    /// so the user ends up signed out after the change.
    /// </summary>
    public void changePassword(string OldPassword, string NewPassword)
    {
                KiiUser.ChangePassword(NewPassword, OldPassword, (e) =>
          {
              
                    NetworkLoadingBehaviour.Instance.EndLoading();
                    if (e != null)
                    {
                        Debug.LogError(e);
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("كلمة المرور السابقة غير صحيحة"));
                        
                    }

                    else
                    {
                        GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("تم تغيير كلمة المرور بنجاح"));
                        ChangePasswordPanel.Toggle();
                        Debug.Log("change password done");
                        nguiSettingBeh.LogoutEmail();
                    }
                    

          });
        
       
    }

    /// <summary>
    /// Second sign-up step: replaces the fixed default password literal on the current user with
    /// newPass. The user is captured before the call so that, on success, the email just set by
    /// ConnectEmail can still be read; the session is logged out and login signs in with that email
    /// and newPass, ending the spinner. On error the spinner ends here, and the message again
    /// depends on "Conflict" appearing in the error text.
    /// </summary>
    public void ChangeDefPassword(string newPass,string Dname)
    {
        KiiUser user = KiiUser.CurrentUser;
            KiiUser.ChangePassword(newPass, "YOUR_DEFAULT_PASSWORD", (e) =>
            {
                if(e != null)
                {
                    NetworkLoadingBehaviour.Instance.EndLoading();
                    Debug.LogError(e);
                    if (e.Message.Contains("Conflict"))
                        {
                            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("الايميل مستخدم بالفعل"));
                        }
                        else
                        {
                            GlobalGameObject.game.ShowMessage(ArabicFixer.Fix("خطأ بالايميل أو كلمة المرور"));
                        }
                }
                else
                {
                    string email = user.Email;
                    KiiUser.LogOut();
                    login(email, newPass);
                }

            });
        
    }
}
