/*
 * Settings popup with music and effect toggles and the app version. PreInit sets the toggles from
 * SoundManager once at startup, and each toggle change goes straight to SoundManager.SetSound,
 * which saves it.
 */
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.BoomThrow.Sound;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class SettingPopup : PopupBase
    {
        [SerializeField] Toggle _bgmToggle;
        [SerializeField] Toggle _sfxToggle;

        [SerializeField] Text _gameVersionText;

        public override void PreInit()
        {
            base.PreInit();

            // Setting isOn fires the toggle's change event when the value differs, which calls
            // SetSound with that same value if the event is wired to the handlers below.
            _bgmToggle.isOn = SoundManager.Instance.IsBgmOn;
            _sfxToggle.isOn = SoundManager.Instance.IsSfxOn;

            _gameVersionText.text = $"Ver.{Application.version}";
        }

        public void OnChangedBgmToggle(bool isOn)
        {
            SoundManager.Instance.SetSound(SoundType.Bgm, isOn);
        }
        public void OnChangedSoundToggle(bool isOn)
        {
            SoundManager.Instance.SetSound(SoundType.SFX, isOn);
        }
    }
}
