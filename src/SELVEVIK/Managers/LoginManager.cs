/*
 * Drives a login screen: it checks that required fields are filled, sends the lowercased user name
 * and password through UserNetworkManager, and on success stores remember-me data in PlayerPrefs
 * before raising OnUserLogin. On start it reads the same PlayerPrefs keys back and refills the
 * user name and domain fields. When a saved token has not passed its stored expiry, it restores
 * the token and user into ApplicationConfig and raises OnUserLogin without sending a request. The
 * loginInProcess flag keeps login requests from overlapping, and DeleteLocalKeys clears only the
 * token-related keys, on logout and on expiry.
 */
using BestHTTP;
using EasyEditor;
using SELVEVIK.Data.Users;
using SELVEVIK.Managers;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SELVEVIK.Managers
{

    public class LoginManager : MonoBehaviour
    {
        public InputField UserName;
        public InputField Password;
        public InputField DomainField;
        public UnityEvent OnUserLogin;
        public UnityEvent OnUserLogOut;
        public Text ErrorText;
        public List<InputField> LoginValidationInputFields;
        public Toggle RemamberMe;
        public Color RegulerColor = Color.black;
        public Color MissingColor;
        /// <summary>
        /// Set while a login request is pending; Login returns early while it is true, and it is
        /// cleared on validation failure or in the request's Finally step.
        /// </summary>
        private bool loginInProcess;
        /// <summary>
        /// When false, remember-me still saves the user name and domain but no token, so Start
        /// cannot log in automatically.
        /// </summary>
        public bool SaveToken = true;

        /// <summary>
        /// Loops over every field instead of stopping at the first empty one, so all missing fields
        /// get MissingColor and filled ones are reset to RegulerColor in one pass; an empty list
        /// returns true.
        /// </summary>
        public bool ValidateLoginDetails(List<InputField> inputFields)
        {
            bool Result = true;
            foreach (var item in inputFields)
            {
                if (string.IsNullOrEmpty(item.text))
                {
                    item.GetComponent<InputField>().textComponent.color = MissingColor;
                    Result = false;
                }
                else
                {
                    item.GetComponent<InputField>().textComponent.color = RegulerColor;
                }
            }
            return Result;
        }
        public void Login()
        {
            if (loginInProcess)
            {
                return;
            }
            // Set before validation so a second click during the request is ignored; each exit
            // path below has to clear it again.
            loginInProcess = true;
            if (!ValidateLoginDetails(LoginValidationInputFields))
            {
                ErrorText.text = "Please Fill All Required Elements";
                ToastManager.Show("Please Fill All Required Elements");
                loginInProcess = false;
                return;
            }
            // The user name is lowercased before sending, but SetRememberMe stores the field text
            // as typed.
            UserNetworkManager.Login(UserName.text.ToLower(), Password.text).Then(response =>
            {
                SetRememberMe();
                Debug.Log("Login successful");
                OnUserLogin.Invoke();
            }).Fail(r_Object =>
            {
                // The failure value is cast straight to HTTPResponse, and its body text and status
                // code are shown in an alert.
                HTTPResponse response = (HTTPResponse)r_Object;
                Debug.Log(response.DataAsText);
                DialogManager.ShowAlert(response.DataAsText, response.StatusCode.ToString());
            })
            .Finally(() =>
            {
                loginInProcess = false;
            });
        }

        private void SetRememberMe()
        {
            // A missing toggle reference counts as remember-me on; only an assigned, unchecked
            // toggle takes the forget path, which also drops the last user name and any stored
            // token.
            if (RemamberMe && !RemamberMe.isOn)
            {
                PlayerPrefs.SetString("IsRememberMe", "false");
                PlayerPrefs.DeleteKey("LastUserName");
                DeleteLocalKeys();
                return;
            }
            PlayerPrefs.SetString("IsRememberMe", "true");
            PlayerPrefs.SetString("LastDomain", ApplicationConfig.ActiveWorkspace);
            PlayerPrefs.SetString("LastUserName", UserName.text);
            if (SaveToken)
            {
                PlayerPrefs.SetString("Token", ApplicationConfig.RuntimeApplicationToken);
                // Expiry is fixed at 30 days after this login, stored as a Unix time that Start
                // compares against the current UTC time.
                PlayerPrefs.SetInt("TokenExpireDate", Functions.DatetimetoUnix(System.DateTime.UtcNow.AddDays(30)));
                PlayerPrefs.SetString("UserData", Newtonsoft.Json.JsonConvert.SerializeObject(ApplicationConfig.ActiveUser));
            }
        }

        public void LoadScene(int sceneId)
        {
            StartCoroutine(LoadSceneIE(sceneId));
        }

        private IEnumerator LoadSceneIE(int sceneId)
        {
            // Waits for one frame end before showing the progress dialog, then polls the async
            // load once per frame and hides the dialog once it reports done.
            yield return new WaitForEndOfFrame();
            var dialog = DialogManager.ShowProgressLinear("Loading...!", "Loading", MaterialIconHelper.GetIcon(MaterialIconEnum.logout_2));
            var prograss = SceneManager.LoadSceneAsync(sceneId);
            while (!prograss.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            dialog.Hide();
        }
        IEnumerator Start()
        {
            // Restoration waits half a second first; the token check runs only when the
            // remember-me flag is stored as "true", so a saved token is ignored otherwise.
            yield return new WaitForSeconds(0.5f);
            if (PlayerPrefs.HasKey("IsRememberMe") && PlayerPrefs.GetString("IsRememberMe") == "true")
            {
                if (RemamberMe)
                {
                    RemamberMe.isOn = true;
                }
                if (UserName)
                {
                    UserName.text = PlayerPrefs.GetString("LastUserName");
                }
                if (DomainField)
                {
                    if (PlayerPrefs.HasKey("LastDomain"))
                    {
                        DomainField.text = PlayerPrefs.GetString("LastDomain");
                    }
                    else
                    {
                        // Falls back to the configured workspace only when no domain was
                        // remembered and the workspace is not empty.
                        if (ApplicationConfig.ActiveWorkspace != "")
                        {
                            DomainField.text = ApplicationConfig.ActiveWorkspace;
                        }
                    }
                }
                if (PlayerPrefs.HasKey("Token"))
                {
                    // A valid token skips the login request: the token and the deserialized user
                    // go straight into ApplicationConfig. An expired token is deleted along with
                    // its user data.
                    if (PlayerPrefs.GetInt("TokenExpireDate").UnixToDateTime() > System.DateTime.UtcNow)
                    {
                        ApplicationConfig.RuntimeApplicationToken = PlayerPrefs.GetString("Token");
                        ApplicationConfig.ActiveUser = Newtonsoft.Json.JsonConvert.DeserializeObject<AppUser>(PlayerPrefs.GetString("UserData"));
                        OnUserLogin.Invoke();
                    }
                    else
                    {
                        DeleteLocalKeys();
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the token, its expiry and the user data; IsRememberMe, LastUserName and
        /// LastDomain stay, so the form can still be refilled.
        /// </summary>
        public static void DeleteLocalKeys()
        {
            PlayerPrefs.DeleteKey("Token");
            PlayerPrefs.DeleteKey("TokenExpireDate");
            PlayerPrefs.DeleteKey("UserData");
        }

        public void Logout()
        {
            DeleteLocalKeys();
            OnUserLogOut?.Invoke();
        }

        private void Update()
        {
            // Tab moves focus to the password field from whichever field is active.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                Password.Select();
                Password.ActivateInputField();
            }
        }

        public void TestGetUser()
        {
            UserNetworkManager.GetUser("test.user@company.example").Then(responce =>
            {
                ToastManager.Show(responce.Name);
            });
        }
    }

}
