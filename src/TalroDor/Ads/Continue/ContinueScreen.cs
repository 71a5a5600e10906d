/*
 * Drives a revive popup that asks the player whether to watch a rewarded video to continue.
 * ShowPopupContinue stores the caller's callback, fades the popup in and then fills a timer image
 * over three seconds; if the timer finishes, OnNo reports false. Pressing yes hides the popup and
 * plays the revive video; a successful video either reports true at once or, with showCountDown,
 * waits for a tap and a 3-2-1 animation first. DOCallBackRewardedVideo delivers the result and
 * clears the callback, and Desactivate removes listeners and fades the popup out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using DG.Tweening.Plugins.Options;

namespace TalroDor.Ads.Continue
{
    public class ContinueScreen : MonoBehaviour
    {
        /// <summary>
        /// When true, a successful video shows a tap-to-continue button and a 3-2-1 countdown
        /// before success is reported.
        /// </summary>
        public bool showCountDown;
        public TextMeshProUGUI textCountdown;
        public string textStartCountdown = "Tap to continue";
        public Button buttonCountdown;
        public CanvasGroup parentCountdown;
        public Button buttonYES;
        public Button buttonNO;
        /// <summary>
        /// Set in Awake to the most recently awakened screen.
        /// </summary>
        public static ContinueScreen instance;
        public CanvasGroup canvasGroupAskForContinue;
        /// <summary>
        /// Timer image whose fillAmount goes from 0 to 1 over three seconds; reaching 1 counts as
        /// declining.
        /// </summary>
        public Image imageCountDownPopUpContinue;

        /// <summary>
        /// Caller's result callback; it is cleared after being invoked and on disable or destroy,
        /// so each stored callback receives at most one result.
        /// </summary>
        private Action<bool> _onRewardedVideoSuccess;



        // Use this for initialization
        void Awake()
        {
            instance = this;
            // Starts with the popup invisible and not blocking input while its object stays
            // active, and with the countdown panel inactive.
            canvasGroupAskForContinue.alpha = 0;
            canvasGroupAskForContinue.interactable = false;
            canvasGroupAskForContinue.blocksRaycasts = false;
            textCountdown.text = string.Empty;
            canvasGroupAskForContinue.alpha = 0;
            parentCountdown.interactable = false;
            parentCountdown.blocksRaycasts = false;
            canvasGroupAskForContinue.gameObject.SetActive(true);
            parentCountdown.gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            // Teardown drops the pending callback so no result is reported afterwards;
            // KillAll(false) stops every DOTween tween in the app without completing it.
            StopAllCoroutines();
            _onRewardedVideoSuccess = null;
            //Check for a bug that happens when changing "Scenes" and the Fade Tweener remains working
            DOTween.KillAll(false);
        }

        public void ShowPopupContinue(Action<bool> onRewardedVideoSuccess)
        {
            // Without a ready rewarded video the caller gets false immediately and no popup
            // appears.
            if (!AdsManager.IsReadyRewardedVideo())
            {
                onRewardedVideoSuccess?.Invoke(false);
                return;
            }

            _onRewardedVideoSuccess = onRewardedVideoSuccess;
            canvasGroupAskForContinue.gameObject.SetActive(true);
            // Listeners are removed before being added so repeated calls do not register
            // duplicates; the countdown button is only wired after a successful video.
            buttonYES.onClick.RemoveListener(OnContinue);
            buttonNO.onClick.RemoveListener(OnNo);
            buttonCountdown.onClick.RemoveListener(OnClickedButtonCountDown);
            textCountdown.text = string.Empty;
            canvasGroupAskForContinue.alpha = 0;
            parentCountdown.interactable = false;
            parentCountdown.blocksRaycasts = false;
            parentCountdown.gameObject.SetActive(false);
            buttonYES.onClick.AddListener(OnContinue);
            buttonNO.onClick.AddListener(OnNo);

            // Animation
            canvasGroupAskForContinue.DOKill();
            // Killing the old tweens keeps a previous fade or timer from calling OnNo during the
            // new popup.
            imageCountDownPopUpContinue.DOKill();
          
            imageCountDownPopUpContinue.fillAmount = 0;
            canvasGroupAskForContinue.alpha = 0;
            canvasGroupAskForContinue.interactable = false;
            canvasGroupAskForContinue.blocksRaycasts = false;
            // SetUpdate(true) runs the tweens on unscaled time, so they play even with timeScale
            // at 0. Input is enabled only after the 0.6 s fade-in ends, and then the three-second
            // timer starts.
            canvasGroupAskForContinue.DOFade(1, .6f)
                .SetUpdate(true)
                .SetEase(Ease.InOutBack)
                .OnComplete(delegate
                {
                    canvasGroupAskForContinue.interactable = true;
                    canvasGroupAskForContinue.blocksRaycasts = true;
                    imageCountDownPopUpContinue.DOFillAmount(1, 3)
                        .SetUpdate(true)
                        .SetEase(Ease.Linear)
                        .OnComplete(delegate
                        {
                            //Your code after the time to take the popup continue is over
                            OnNo();
                        });
                });
        }

        /// <summary>
        /// Returns the screen to idle after a result is reported; each Unity reference is
        /// null-checked, so it tolerates destroyed objects.
        /// </summary>
        void Desactivate()
        {
            StopAllCoroutines();

            if (buttonYES)
            {
                buttonYES.onClick.RemoveListener(OnContinue);
            }

            if (buttonNO)
            {
                buttonNO.onClick.RemoveListener(OnNo);
            }

            if (buttonCountdown)
            {
                buttonCountdown.onClick.RemoveListener(OnClickedButtonCountDown);
            }

            if (textCountdown)
            {
                textCountdown.text = String.Empty;
            }

            if (canvasGroupAskForContinue)
            {
                canvasGroupAskForContinue.alpha = 0;
            }

            if (parentCountdown)
            {
                parentCountdown.interactable = false;
                parentCountdown.blocksRaycasts = false;
            }

            if (canvasGroupAskForContinue)
            {
                canvasGroupAskForContinue.DOKill();
                canvasGroupAskForContinue
                    .DOFade(0, .3f)
                    .SetUpdate(true)
                    .SetEase(Ease.InOutBack);
                canvasGroupAskForContinue.interactable = false;
                canvasGroupAskForContinue.blocksRaycasts = false;
            }

            if (imageCountDownPopUpContinue)
            {
                imageCountDownPopUpContinue.DOKill();
            }
        }

        void OnDisable()
        {
            // Disabling runs the same teardown as destroying, so a disabled screen drops its
            // pending callback.
            StopAllCoroutines();
            _onRewardedVideoSuccess = null;
            //Check for a bug that happens when changing "Scenes" and the Fade Tweener remains working
            DOTween.KillAll(false);
        }

        public void OnContinue()
        {
            // Unhooks all three buttons and kills the timer before hiding the popup, so the
            // timeout cannot call OnNo while the revive video plays.
            buttonYES.onClick.RemoveListener(OnContinue);
            buttonNO.onClick.RemoveListener(OnNo);
            buttonCountdown.onClick.RemoveListener(OnClickedButtonCountDown);
            canvasGroupAskForContinue.DOKill();
            imageCountDownPopUpContinue.DOKill();
            canvasGroupAskForContinue.interactable = false;
            canvasGroupAskForContinue.blocksRaycasts = false;
            canvasGroupAskForContinue.alpha = 0f;
            canvasGroupAskForContinue.gameObject.SetActive(false);
            AdsManager.ShowRewardedVideoRevive(RewardedVideoCallback);
        }

        /// <summary>
        /// Called by AdsManager with the video outcome. Success resets the AdsManager counters and
        /// then either arms the tap-to-continue panel or reports true at once; failure reports
        /// false. Both immediate paths end in Desactivate.
        /// </summary>
        private void RewardedVideoCallback(bool success)
        {
            if (success)
            {
                AdsManager.ResetCounters();
                if (showCountDown)
                {
                    canvasGroupAskForContinue.alpha = 1;
                    parentCountdown.interactable = true;
                    parentCountdown.blocksRaycasts = true;
                    parentCountdown.gameObject.SetActive(true);
                    textCountdown.text = textStartCountdown;
                    // The result stays pending until the player taps this button.
                    buttonCountdown.onClick.AddListener(OnClickedButtonCountDown);
                }
                else
                {
                    //Here is the Continue
                    DOCallBackRewardedVideo(true);
                    Desactivate();
                }
            }
            else
            {
                DOCallBackRewardedVideo(false);
                Desactivate();
            }
        }

        /// <summary>
        /// Three chained pulses each scale the button to 1.2x and back over 0.6 s and set the label
        /// to 3, 2 and then 1 as each pulse peaks; after about 1.8 s the panel fades out and
        /// success is reported.
        /// </summary>
        void OnClickedButtonCountDown()
        {
            // Unhooking the countdown button first keeps a second tap from starting another chain.
            buttonYES.onClick.RemoveListener(OnContinue);
            buttonNO.onClick.RemoveListener(OnNo);
            buttonCountdown.onClick.RemoveListener(OnClickedButtonCountDown);

            // 3
            RectTransform buttonRect = buttonCountdown.GetComponent<RectTransform>();
            buttonRect.DOScale(Vector2.one * 1.2f, 0.3f)
                .SetLoops(2, LoopType.Yoyo)
                .SetUpdate(true)
                .OnStepComplete(delegate
                {
                    textCountdown.text = "3";
                }).OnComplete(delegate
                {
                    // 2
                    buttonRect.DOScale(Vector2.one * 1.2f, 0.3f)
                        .SetLoops(2, LoopType.Yoyo)
                        .SetUpdate(true)
                        .OnStepComplete(delegate
                        {
                            textCountdown.text = "2";
                        }).OnComplete(delegate
                        {
                            // 1
                            buttonRect.DOScale(Vector2.one * 1.2f, 0.3f)
                                .SetLoops(2, LoopType.Yoyo)
                                .SetUpdate(true)
                                .OnStepComplete(delegate
                                {
                                    textCountdown.text = "1";
                                }).OnComplete(delegate
                                {
                                    parentCountdown
                                        .DOFade(0, 0.3f)
                                        .SetUpdate(true)
                                        .SetEase(Ease.InOutBack);
                                    //Here is the Continue
                                    DOCallBackRewardedVideo(true);
                                    Desactivate();
                                });
                        });
                });
        }

        private void DOCallBackRewardedVideo(bool sucess)
        {
            // Invokes and then clears the stored callback, so any later call reports nothing.
            _onRewardedVideoSuccess?.Invoke(sucess);
            _onRewardedVideoSuccess = null;
        }

        public void OnNo()
        {
            // Reached from the no button or when the timer runs out; it reports false and resets
            // the screen.
            buttonYES.onClick.RemoveListener(OnContinue);
            buttonNO.onClick.RemoveListener(OnNo);
            print("@@@@@@@ ContinueScreen - OnNo");
            DOCallBackRewardedVideo(false);
            Desactivate();
        }
    }
}
