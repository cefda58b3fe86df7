/*
 * Drives the store button that plays a rewarded video for coins. Two sources update it: the ad
 * manager's cooldown listener calls UpdateCoolDown and EnableButton, and the
 * OnChangedAvailableVideo event calls EnableReadyAd. IsEnabled stores the cooldown state, so a
 * ready ad can switch the button on only once the cooldown allows it. PreInitStoreFreeButton must
 * run first because it captures the label template and the settings that the other methods read.
 */
using System;
using FENLEVIA;
using FENLEVIA.BoomThrow;
using FENLEVIA.BoomThrow.Native;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

public class StoreFreeCoinButton : MonoBehaviour, ICoolDownButton
{
    [SerializeField] private Text _freeAdText;
    [SerializeField] private Button _button;
    [SerializeField] private Image _buttonBg;

    [SerializeField] private Color _enableColor;
    [SerializeField] private Color _disableColor;

    public RewardType rewardType { get; set; }
    
    /// <summary>
    /// The label as authored, with an "XX" placeholder; each refresh rebuilds the text from this
    /// rather than from the countdown now on screen.
    /// </summary>
    private string oriString;
    private CommonSetting _commonSetting;

    public bool IsEnabled { get; set; }

    public void PreInitStoreFreeButton()
    {
        _commonSetting = SdbInstance<CommonSetting>.Get();
        oriString = _freeAdText.text;
        rewardType = RewardType.coinReward;
        
        Singleton<AdManager>.Instance.adListener.AddCoolDownButton(this);
        Singleton<AdManager>.Instance.OnChangedAvailableVideo += EnableReadyAd;
    }

    public void OnPressedCoinButton()
    {
        Singleton<AdManager>.Instance.ShowRewardVideo(RewardType.coinReward);
    }

    public void UpdateCoolDown(TimeSpan leftTime)
    {
        // For example, 1 h 5 min 9 s becomes "01:05:09".
        var timeStr = string.Format("{0:D2}:{1:D2}:{2:D2}", leftTime.Hours, leftTime.Minutes, leftTime.Seconds);
        _freeAdText.text = timeStr;
    }

    public void EnableButton(bool isEnable)
    {
        Debug.Log("[DEV] ENABLE BUTTON: " + isEnable);

        IsEnabled = isEnable;
        
        _button.interactable = isEnable;
        _buttonBg.color = isEnable ? _enableColor : _disableColor;
        // Replaces the countdown with the reward text; with adReward 50 the "XX" becomes "50".
        _freeAdText.text = oriString.Replace("XX", _commonSetting.adReward.ToString());
    }

    public void EnableReadyAd(bool isReady)
    {
        // A ready ad does not override a running cooldown, but an ad that is not ready always
        // disables the button; IsEnabled is left unchanged here.
        if (isReady && !IsEnabled)
        {
            return;
        }
        
        _button.interactable = isReady;
        _buttonBg.color = isReady ? _enableColor : _disableColor;
        _freeAdText.text = oriString.Replace("XX", _commonSetting.adReward.ToString());
    }
}
