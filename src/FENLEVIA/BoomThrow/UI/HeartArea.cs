/*
 * Shows a given string in the heart label; callers build the text themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENLEVIA.BoomThrow.UI
{
    public class HeartArea : MonoBehaviour
    {
        [SerializeField] Text heartText;

        public void ChangeHeartText(string changeText)
        {
            heartText.text = changeText;
        }
    }

}
