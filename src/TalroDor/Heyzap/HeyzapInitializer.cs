/*
 * Runs ad startup once per app. After AdsManager reports it is initialized, the first instance
 * persists across scenes and later copies destroy themselves. GDPR consent is then resolved from a
 * PlayerPrefs value: at once when already accepted, automatically when autoAcceptGDPR is set, or
 * otherwise by pausing the game and showing the consent menu, whose buttons call the public
 * accept, decline and checkbox methods. InitGDPR unpauses the game, passes consent to Heyzap,
 * starts a one-time location read on acceptance and fires endInitialisationAction.
 */
using System.Collections;
using UnityEngine;
using Heyzap;
using TalroDor.Ads;
using UnityEngine.UI;
using TMPro;

namespace TalroDor.Heyzap
{
    public class HeyzapInitializer : MonoBehaviour
    {
        [System.Serializable]
        public class GDPRGUI
        {
            public Color validColor;
            public Color unValidColor;
            public Image validButtonImage;
            public TextMeshProUGUI title;
            public TextMeshProUGUI contentText;
            public TextMeshProUGUI checkText;
            public TextMeshProUGUI agreeText;
            public TextMeshProUGUI notNowtext;
        }

        /// <summary>
        /// SINGLETON
        /// </summary>
        public static HeyzapInitializer instance;

        //PREFS SAVE_SETING
        public const string saveIdentification = "HEYZAP_TALRODOR.";

        //GDPR_KEY
        public const string gdprValue = "HEYZAP_TALRODOR.GDPR_VALUE";
        //GDPR_VALUE
        public const string gdprIsAccept = "GDPR_VALID";
        public const string gdprIsDecline = "GDPR_UNVALID";

        /// <summary>
        /// Taken from child 0; child 1 is the object toggled by showMediationTestSuite, so this
        /// object needs at least two children.
        /// </summary>
        private GameObject gdprMenu;

        #region GDPR

        [Header("GDPR")]
        public GDPRGUI guiGDPR;

        public bool autoAcceptGDPR;

        //TEST MODE
        public bool showMediationTestSuite;

        [System.Serializable]
        public class EndInitialisationAction : UnityEngine.Events.UnityEvent
        {
        }

        public EndInitialisationAction endInitialisationAction;

        #endregion GDPR

        [Header("Instagram")]

        public string wwwInstagram = "https://www.instagram.com/examplestudio/?hl=fr";

        #region GDPR_STATISTIC

        /// <summary>
        /// Consent checkbox states, all starting checked; GdprValidation accepts only while all
        /// three are true, and ValidColor tints the confirm button to match.
        /// </summary>
        private bool statistic = true;
        private bool localization = true;
        private bool preference = true;

        #endregion GDPR_STATISTIC

        private void Awake()
        {
            // A coroutine lets Awake return at once while AdsManager is polled every 0.25 seconds;
            // the singleton check happens only after that wait.
            StartCoroutine(Initialize());
        }

        private IEnumerator Initialize()
        {
            //Wait AdsManager_INIT
            while (!AdsManager.IsInit())
            {
                yield return new WaitForSeconds(0.25f);
            }

            if (instance == null)
            {
                DontDestroyOnLoad(gameObject);
                instance = this;

                gdprMenu = transform.GetChild(0).gameObject;

                if (showMediationTestSuite == true)
                {
                    transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    transform.GetChild(1).gameObject.SetActive(false);
                }

                //GDPR_MENU
                if (gdprMenu != null)
                {
                    // Only an exact accepted value skips the prompt, so a stored decline or a
                    // missing value leads to auto-accept or to the menu again on each launch.
                    if (PlayerPrefs.GetString(gdprValue) == gdprIsAccept)
                    {
                        InitGDPR();
                    }
                    else
                    {
                        if (autoAcceptGDPR == true)
                        {
                            GdprAccept();
                        }
                        else
                        {
                            // Scaled-time gameplay stays paused while the menu is open; InitGDPR
                            // sets timeScale back to 1 after a choice.
                            Time.timeScale = 0;
                            gdprMenu.SetActive(true);
                        }
                    }
                }
                else
                {
                    Debug.LogWarning("GDPR menu is missing");
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }

        #region ON_BUTTON_CLICKED

        public void ShowMediationTest()
        {
            HeyzapAds.ShowMediationTestSuite();
        }

        #region GDPR

        public void GdprValidation()
        {
            // With any box unchecked this does nothing, and the menu stays open.
            if (statistic && localization && preference)
            {
                GdprAccept();
            }
        }

        public void GdprAccept()
        {
            PlayerPrefs.SetString(gdprValue, gdprIsAccept);
            InitGDPR();
        }

        public void GdprDecline()
        {
            PlayerPrefs.SetString(gdprValue, gdprIsDecline);
            InitGDPR();
        }

        private void InitGDPR()
        {
            Time.timeScale = 1;

            if (gdprMenu.activeSelf == true)
            {
                gdprMenu.SetActive(false);
            }

            // Reads back the value just stored, so accept and decline both go through this one
            // branching point.
            if (PlayerPrefs.GetString(gdprValue) == gdprIsAccept)
            {
                HeyzapAds.SetGdprConsent(true);
                StartCoroutine(LocationService());
            }
            else if (PlayerPrefs.GetString(gdprValue) == gdprIsDecline)
            {
                HeyzapAds.SetGdprConsent(false);
            }
            else
            {
                Debug.LogError("GDPR_VALIDATION value is null or invalid!");
            }

            Debug.Log("GDPR_VALIDATION : " + PlayerPrefs.GetString(gdprValue));

            // Fires after both accept and decline; the location read started above runs on and may
            // finish later.
            endInitialisationAction.Invoke();
        }

        public IEnumerator LocationService()
        {
            Input.location.Start();
            // Polls once per second for at most 20 seconds while the service is initializing. When
            // maxWait counts down to 0, the check below stops the service without sending a fix.
            int maxWait = 20;
            while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
            {
                yield return new WaitForSeconds(1);
                maxWait--;
                Debug.LogWarning(Input.location.status + " : " + maxWait);
            }

            if (maxWait < 1)
            {
                Input.location.Stop();
                yield break;
            }

            // Any status other than Running, such as Failed or Stopped, stops the service and
            // sends nothing.
            if (Input.location.status != LocationServiceStatus.Running)
            {
                Input.location.Stop();
                yield break;
            }
            else
            {
                // Sends the last fix only when initialization ended with the service running.
                UpdateLocation(Input.location.lastData.latitude,
                               Input.location.lastData.longitude,
                               Input.location.lastData.horizontalAccuracy,
                               Input.location.lastData.verticalAccuracy,
                               Input.location.lastData.altitude,
                               Input.location.lastData.timestamp);

                Input.location.Stop();
                yield break;
            }
        }

        private void UpdateLocation(float latitude,
                                    float longitude,
                                    float horizAcc,
                                    float vertAcc,
                                    float alt,
                                    double timestamp)
        {
            HZDemographics.SetUserLocation(latitude,
                                           longitude,
                                           horizAcc,
                                           vertAcc,
                                           alt,
                                           timestamp);
        }

        /// <summary>
        /// The toggles don't update the tint; ValidColor has to be called afterward to refresh the
        /// confirm button.
        /// </summary>
        public void CheckUncheckStatistic()
        {
            statistic = !statistic;
        }

        public void CheckUncheckLocalization()
        {
            localization = !localization;
        }

        public void CheckUncheckPreference()
        {
            preference = !preference;
        }

        public void ValidColor()
        {
            if (statistic && localization && preference)
            {
                guiGDPR.validButtonImage.color = guiGDPR.validColor;
            }
            else
            {
                guiGDPR.validButtonImage.color = guiGDPR.unValidColor;
            }
        }

        #endregion GDPR

        public void OpenInstagramLink()
        {
            // The link opens only when the field holds at least one character.
            if (wwwInstagram.Length >= 1)
            {
                Application.OpenURL(wwwInstagram);
            }
        }

        #endregion ON_BUTTON_CLICKED
    }
}
