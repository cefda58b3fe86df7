/*
 * Plays background music and effect sounds, with on/off flags read from and saved to the user
 * data. InitSoundManager must run before anything else: it creates the clip dictionary and the
 * delay queue, loads every clip from Resources, copies the saved flags and starts or stops the
 * music to match. PlayEffect looks a clip up by enum and either plays it at once or queues it for
 * a delayed Invoke. PlayComboEffect either cycles through the combo clips by count or raises the
 * pitch of one clip. SetSound changes one flag, saves only that field and reapplies the music
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.Util;
using UnityEngine;
using FENLEVIA.BoomThrow.Data;

namespace FENLEVIA.BoomThrow.Sound
{
    public class SoundManager : Singleton<SoundManager>
    {
        [SerializeField] AudioSource bgmSource;
        [SerializeField] AudioSource effSource;
        [SerializeField] AudioSource _comboSource;

        /// <summary>
        /// When set, combo sounds reuse the first combo clip on their own source and rise in pitch
        /// with the count, instead of cycling through the clips.
        /// </summary>
        [SerializeField] bool _isAcceptPitch;

        Dictionary<EffectSound, AudioClip> effectDic;
        private AudioClip[] comboClips;
        /// <summary>
        /// Holds clips waiting for delayed playback, taken oldest first by DelayPlayEffect; each
        /// PlayEffect call with a delay adds one clip and one Invoke.
        /// </summary>
        private Queue<AudioClip> delayEffQueue;

        public bool IsSfxOn { get; private set; }
        public bool IsBgmOn { get; private set; }

        private UserInfo _userInfo;

        public void InitSoundManager(bool isOnBGM = true)
        {
            delayEffQueue = new Queue<AudioClip>();
            effectDic = new Dictionary<EffectSound, AudioClip>();

            InitSources();

            // Kept so SetSound can write and save the flags later; GameDataManager must be
            // initialised before this call.
            _userInfo = GameDataManager.Instance.userInfo;

            IsBgmOn = _userInfo.isBgmOn;
            IsSfxOn = _userInfo.isSfxOn;

            ApplySetting();
            
            effSource.pitch = 0.9f;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.A))
            {
                effSource.PlayOneShot(comboClips[0]);
                
                effSource.pitch = Mathf.Clamp(effSource.pitch + 0.1f, 0f, 2.5f);
            }
        }

        #region !- - Init Functions
        void InitSources()
        {
            bgmSource.clip = Resources.Load<AudioClip>("Sounds/BGM/Main");

            AddEffectSound(EffectSound.MotorRotation);
            AddEffectSound(EffectSound.GameOver);
            AddEffectSound(EffectSound.GameResult);
            AddEffectSound(EffectSound.HoleHit);

            AddComboEffectSound();

            AddEffectSound(EffectSound.GetNewBoomDice);
            AddEffectSound(EffectSound.GetNewBoomPopup);

            AddEffectSound(EffectSound.Backbutton);
            AddEffectSound(EffectSound.ButtonClick);
        }
        /// <summary>
        /// Clips are found by the enum name under Sounds/SFX, so each type listed in InitSources
        /// needs a clip with exactly that name; a missing clip is stored as null and PlayEffect
        /// then stays silent. Adding the same type twice throws from Dictionary.Add.
        /// </summary>
        void AddEffectSound(EffectSound effType)
        {
            effectDic.Add(effType, GetSFX(effType.ToString()));
        }

        void AddComboEffectSound()
        {
            // Combo gets a null entry, so PlayEffect(EffectSound.Combo) returns without sound;
            // combo clips are played only through PlayComboEffect.
            effectDic.Add(EffectSound.Combo, null);

            // The order of this array is the index order PlayComboEffect uses.
            AudioClip[] loadedClips = Resources.LoadAll<AudioClip>("Sounds/SFX/Combo/");

            Debug.Log($"ComboCLips: {loadedClips.Length}");
            
            comboClips = new AudioClip[loadedClips.Length];
            comboClips = loadedClips;
        }
        #endregion
        #region !- - User Sound Settings
        /// <summary>
        /// Only Bgm and SFX are handled; any other SoundType saves nothing but still reapplies the
        /// music state.
        /// </summary>
        public void SetSound(SoundType soundType, bool isOn)
        {
            switch (soundType)
            {
                case SoundType.Bgm:
                    IsBgmOn = isOn;
                    _userInfo.isBgmOn = IsBgmOn;
                    _userInfo.SaveData(nameof(_userInfo.isBgmOn));
                    break;
                case SoundType.SFX:
                    IsSfxOn = isOn;
                    _userInfo.isSfxOn = IsSfxOn;
                    _userInfo.SaveData(nameof(_userInfo.isSfxOn));
                    break;
            }

            ApplySetting();
        }

        /// <summary>
        /// Runs after every flag change; PlayBGM does nothing while the track is already playing,
        /// so reapplying does not restart it.
        /// </summary>
        public void ApplySetting()
        {
            if (IsBgmOn)
            {
                PlayBGM();
            }
            else
            {
                StopBGM();
            }
        }

        public void PlayBGM()
        {
            if (IsBgmOn && !bgmSource.isPlaying)
                bgmSource.Play();
        }

        /// <summary>
        /// Both this and ResumeBGM check IsBgmOn, so a paused track is never resumed while music is
        /// turned off.
        /// </summary>
        public void PauseBGM()
        {
            if (IsBgmOn && bgmSource.isPlaying)
                bgmSource.Pause();
        }

        public void ResumeBGM()
        {
            if (IsBgmOn)
                bgmSource.UnPause();
        }

        /// <summary>
        /// Ignores the flag, and Stop rewinds the source, so the next PlayBGM starts the track from
        /// the beginning.
        /// </summary>
        public void StopBGM()
        {
            bgmSource.Stop();
        }

        #endregion

        AudioClip GetSFX(string sfxName)
        {
            return Resources.Load<AudioClip>("Sounds/SFX/" + sfxName);
        }

        /// <summary>
        /// The sfx flag is checked when the call is made, not when a delayed clip plays, so a clip
        /// queued before effects are turned off still plays. A type not added in InitSources throws
        /// KeyNotFoundException. Only a delay of exactly zero plays at once.
        /// </summary>
        public void PlayEffect(EffectSound effSound, float delay = 0.0f)
        {
            if (!IsSfxOn) return;

            AudioClip playSound = effectDic[effSound];

            if (playSound == null) return;

            if (delay == 0.0f)
            {
                effSource.PlayOneShot(playSound);
            }
            else
            {
                // Queue entries and Invokes pair one to one, and each Invoke plays the oldest
                // entry, so clips play in call order, not delay order: A with 1 s then B with 0.5
                // s plays A at 0.5 s and B at 1 s.
                delayEffQueue.Enqueue(playSound);
                Invoke(nameof(DelayPlayEffect), delay);
            }
        }

        public void PlayComboEffect(int comboCount)
        {
            if (!IsSfxOn) return;
            
            AudioClip playSound = null;
            
            if(_isAcceptPitch)
            {
                playSound = comboClips[0];
                
                // Pitch is 1 for combo 1 and rises by 0.05 per extra combo: combo 5 gives 1 + 4 ×
                // 0.05 = 1.2, and the 2.5 cap is reached at combo 31.
                _comboSource.pitch = Mathf.Clamp(1f + (comboCount == 1 ? 0 : (comboCount - 1)) * 0.05f, 0f, 2.5f);
                _comboSource.PlayOneShot(playSound);
            }
            else
            {
                // Counts wrap around the clips: with 3 clips, combo 1 plays index 0, combo 3 plays
                // index 2 and combo 4 plays index 0 again. comboCount must be at least 1, and at
                // least one combo clip must be loaded.
                int comboIndex = (comboCount - 1) % comboClips.Length;

                playSound = comboClips[comboIndex];

                effSource.PlayOneShot(playSound);
            }
        }

        /// <summary>
        /// The empty check covers an Invoke that fires after the queue has already been drained.
        /// </summary>
        void DelayPlayEffect()
        {
            if (delayEffQueue.Count == 0) return;

            var sound = delayEffQueue.Dequeue();

            effSource.PlayOneShot(sound);
        }
    }
}
