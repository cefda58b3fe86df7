/*
 * Scenes own a keyed set of sections and switch between them with ChangeSection. PreInit hides the
 * scene and pre-initialises every section. ShowWill shows the scene canvas, and DismissDone hides
 * the canvas and every section. A change runs a coroutine that hides the current section, records
 * the new key and starts the new section's show coroutine, stopping any earlier change or show
 * that is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Base
{
    [Serializable]
    public class SectionDictionary : SerializableDictionary<string, SectionBase>
    {
    }

    public abstract class SceneBase : CanvasRootObject
    {
        [SerializeField]
        protected SectionDictionary _sectionDictionary;

        private Coroutine _sectionCoroutine;

        /// <summary>
        /// Key of the last section passed to ChangeSection, or null after PreInit; the next change
        /// hides this section.
        /// </summary>
        protected string currSection;

        protected Coroutine changeCoroutine;
        private Coroutine _showSceneRoutine;

        public virtual void PreInit()
        {
            SetActiveCanvasGroup(false);
            currSection = null;

            if (_sectionDictionary.Count > 0)
            {
                foreach (var section in _sectionDictionary)
                {
                    section.Value.PreInit();
                }
            }
        }

        protected void AllHideSections()
        {
            foreach (var section in _sectionDictionary)
            {
                section.Value.SetActiveCanvasGroup(false);
            }
        }

        public virtual IEnumerator ShowWill()
        {
            SetActiveCanvasGroup(true);
            yield break;
        }

        public virtual void ShowDone()
        {
        }

        public virtual IEnumerator DimissWill()
        {
            yield break;
        }

        public virtual void DismissDone()
        {
            AllHideSections();
            SetActiveCanvasGroup(false);
        }


        public void ChangeSection(string nextSection)
        {
            // An unknown key logs an error and leaves the current section as it is.
            if (!_sectionDictionary.ContainsKey(nextSection))
            {
                Debug.LogError("Section key is wrong!: " + nextSection);
                return;
            }

            // A change that is still running is stopped before a new one starts.
            if (changeCoroutine != null)
            {
                StopCoroutine(changeCoroutine);
                changeCoroutine = null;
            }

            changeCoroutine = StartCoroutine(ChangeSectionCoroutine(currSection, nextSection));
        }


        private IEnumerator ChangeSectionCoroutine(string hide, string show)
        {
            // Null on the first change after PreInit, so nothing is hidden then.
            if (!string.IsNullOrEmpty(hide))
            {
                _sectionDictionary[hide].HideSection();
            }

            currSection = show;

            // Stops the previous section's show coroutine so it does not keep running after that
            // section is hidden.
            if (_showSceneRoutine != null)
            {
                StopCoroutine(_showSceneRoutine);
            }

            _showSceneRoutine = StartCoroutine(_sectionDictionary[show].ShowSection());
            yield break;
        }

        public void HideAllSection()
        {
            foreach (var section in _sectionDictionary)
            {
                if (!section.Value.IsShown) continue;
                // Only sections flagged as shown are hidden, and they hide with zero fade time.
                section.Value.HideSection(0);
            }
        }
        public abstract void OnPressedBackKey();
    }
}
