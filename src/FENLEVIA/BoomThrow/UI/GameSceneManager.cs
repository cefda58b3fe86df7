/*
 * Switches between full-screen scenes held in a serialized type-to-scene dictionary.
 * InitSceneManager must run first to pre-initialise each scene and set its canvas scale match.
 * ChangeScene either shows a scene without dismissing anything (the first scene, or the current
 * one again) or runs ChangeSceneRoutine, which dismisses the current scene and then shows the new
 * one. IsTransition blocks overlapping changes unless the request is immediate. One remembered
 * earlier scene can be restored with ChangeSaveBeforeScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Base;
using FENLEVIA.BoomThrow.Ingame;
using UnityEngine;
using FENLEVIA.Util;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    [Serializable]
    public class SceneDictionary : SerializableDictionary<SceneType, SceneBase>
    {
    }
    
    public class GameSceneManager : Singleton<GameSceneManager>
    {
        /// <summary>
        /// True while either routine runs.
        /// </summary>
        public bool IsTransition { get; private set; }

        public SceneType CurrSceneType { get; private set; }

        [SerializeField] private SceneDictionary _sceneDictionary;

        private Coroutine _changeSceneCoroutine;
        
        private SceneType _saveBeforeScene;

        #region INIT

        public void InitSceneManager()
        {
            IsTransition = false;
            CurrSceneType = SceneType.None;
            foreach (var item in _sceneDictionary)
            {
                item.Value.PreInit();
                item.Value.GetComponent<CanvasScaler>().matchWidthOrHeight = GameUtil.GetScaleMatch();
            }
            
            _saveBeforeScene = SceneType.None;
        }

        #endregion

        #region CHANGE_SCENE

        public void ChangeScene(SceneType newSceneType, bool isImmediately = false, bool stackBeforeScene = false)
        {
            // A normal request made during a transition is dropped, not queued.
            if (IsTransition && !isImmediately)
                return;

            if (isImmediately)
            {
                // CurrSceneType is set at the start of each routine, so this also ignores a scene
                // still being shown.
                if (CurrSceneType == newSceneType)
                    return;
                if(_changeSceneCoroutine != null)
                    StopCoroutine(_changeSceneCoroutine);
            }

            // Requesting the current scene replays its show steps without dismissing it.
            if (newSceneType == CurrSceneType)
            {
                _changeSceneCoroutine = StartCoroutine(ShowFirstScene(newSceneType));
                return;
            }


            if (CurrSceneType == SceneType.None)
            {
                _changeSceneCoroutine = StartCoroutine(ShowFirstScene(newSceneType));
                return;
            }

            if (newSceneType == SceneType.Store)
            {
                Singleton<IngameController>.Instance.HideForTitle();
            }

            if (stackBeforeScene)
            {
                // IngameScene.ShowWill reads this flag to open its result section when returning.
                if (CurrSceneType == SceneType.InGame)
                    GlobalValue.isGoResult = true;
                else
                    GlobalValue.isGoResult = false;
                _saveBeforeScene = CurrSceneType;
            }

            _changeSceneCoroutine = StartCoroutine(ChangeSceneRoutine(newSceneType));
        }

        public bool ChangeSaveBeforeScene()
        {
            if (_saveBeforeScene == SceneType.None)
                return false;
            
            // This is immediate, so it goes through even mid-transition; stacking is off, so the
            // memory is untouched until it is cleared below.
            ChangeScene(_saveBeforeScene, true, false);
            _saveBeforeScene = SceneType.None;

            return true;
        }

        private IEnumerator ShowFirstScene(SceneType firstSceneType)
        {
            IsTransition = true;

            var firstScene = _sceneDictionary[firstSceneType];
            CurrSceneType = firstSceneType;
            
            Singleton<CommonTopbar>.Instance.transform.SetParent(firstScene.transform);
            yield return firstScene.ShowWill();

            firstScene.ShowDone();

            IsTransition = false;
        }

        private IEnumerator ChangeSceneRoutine(SceneType newSceneType)
        {
            IsTransition = true;
            
            var curScene = _sceneDictionary[CurrSceneType];
            var newScene = _sceneDictionary[newSceneType];
            
            // Set before the dismiss runs, so GetCurrScene already returns the incoming scene
            // during the transition.
            CurrSceneType = newSceneType;

            yield return curScene.DimissWill();
            curScene.DismissDone();
            curScene.HideAllSection();

            // The shared topbar moves under each scene before that scene's show starts.
            Singleton<CommonTopbar>.Instance.transform.SetParent(newScene.transform);
            yield return newScene.ShowWill();
            newScene.ShowDone();

            IsTransition = false;
        }

        #endregion
        
        #region HELPER

        public SceneBase GetScene(SceneType sceneType)
        {
            return _sceneDictionary[sceneType];
        }

        public SceneBase GetCurrScene()
        {
            return _sceneDictionary[CurrSceneType];
        }

        #endregion
    }
}
