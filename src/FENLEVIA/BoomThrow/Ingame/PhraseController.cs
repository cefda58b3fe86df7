/*
 * Pools and shows floating phrases by type. PreInitPhraseController builds one ObjectPool for each
 * entry of the serialized type-to-prefab dictionary, and ShowPhrase pops an instance, starts it
 * and schedules CollectPhrase. CollectPhrase takes phrases back in the order they were shown,
 * clearing each one before pushing it into its pool. Types missing from the dictionary are
 * ignored, and PreInitPhraseController must run before any ShowPhrase call.
 */
using System;
using System.Collections.Generic;
using FENLEVIA.BoomThrow.Skin;
using FENLEVIA.Util;
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.Ingame
{
    /// <summary>
    /// Records which pool a shown phrase returns to when it is collected.
    /// </summary>
    public class PhraseInfo
    {
        public PhraseText phraseText;
        public PhraseType phraseType;
    }

    [Serializable]
    public class PhraseTextDictionary : SerializableDictionary<PhraseType, PhraseText>
    {
    }

    public class PhraseController : Singleton<PhraseController>
    {
        #region private members

        [SerializeField] private PhraseTextDictionary _phraseTextDictionary;
        private Dictionary<PhraseType, ObjectPool<PhraseText>> _phraseTextPoolDic;
        private Queue<PhraseInfo> _endPhraseQueue;

        #endregion

        #region initialize

        public void PreInitPhraseController()
        {
            _phraseTextPoolDic = new Dictionary<PhraseType, ObjectPool<PhraseText>>();
            _endPhraseQueue = new Queue<PhraseInfo>();

            foreach (var phraseTextPair in _phraseTextDictionary)
            {
                _phraseTextPoolDic.Add(phraseTextPair.Key,
                    new ObjectPool<PhraseText>(phraseTextPair.Value, phraseTextPair.Value.name, transform, 3, 3, true));
            }
        }

        #endregion

        #region external call

        public void ShowPhrase(PhraseType phraseType, string showText, float delay = 0)
        {
            if (!_phraseTextDictionary.ContainsKey(phraseType))
            {
                return;
            }

            var phrase = _phraseTextPoolDic[phraseType].Pop(true);
            phrase.ShowPhraseText(phraseType, showText, delay);

            PhraseInfo phraseInfo = new PhraseInfo();
            phraseInfo.phraseText = phrase;
            phraseInfo.phraseType = phraseType;

            _endPhraseQueue.Enqueue(phraseInfo);

            // The delay is counted twice, because GetAnimTime already includes it, and 0.2 s is
            // added: a 1 s clip with a 0.5 s delay is collected after 2.2 s.
            Invoke("CollectPhrase", phrase.GetAnimTime() + delay + 0.2f);
        }

        public void ShowPhrase(PhraseType phraseType, string showText, Vector2 spawnPos, float delay = 0)
        {
            if (!_phraseTextDictionary.ContainsKey(phraseType))
            {
                return;
            }

            var phrase = _phraseTextPoolDic[phraseType].Pop(true);
            phrase.ShowPhraseText(phraseType, showText, spawnPos, delay);

            PhraseInfo phraseInfo = new PhraseInfo();
            phraseInfo.phraseText = phrase;
            phraseInfo.phraseType = phraseType;

            _endPhraseQueue.Enqueue(phraseInfo);

            Invoke("CollectPhrase", phrase.GetAnimTime() + delay + 0.2f);
        }

        public void CollectPhrase()
        {
            // Dequeues the oldest shown phrase, whichever scheduled Invoke fired.
            var endPhrase = _endPhraseQueue.Dequeue();
            endPhrase.phraseText.DeletePhrase();
            _phraseTextPoolDic[endPhrase.phraseType].Push(endPhrase.phraseText, true);
        }
        #endregion
    }
}
