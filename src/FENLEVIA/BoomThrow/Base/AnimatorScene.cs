/*
 * Ties an Animator to the scene lifecycle. The In state plays after the base ShowWill and the Out
 * state after the base DimissWill, and each one is waited for its clip length. ShowDone and
 * DismissDone then switch the animator off.
 */
using System.Collections;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Base
{
    public abstract class AnimatorScene : SceneBase
    {
        [SerializeField] private Animator _animator;

        [SerializeField] private string _animationIn = "In";
        [SerializeField] private string _animationOut = "Out";

        #region SceneBase overrides

        /// <summary>
        /// Animator가 있는 경우 실행.
        /// defualt로 In animation이 있는 경우 실행.
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ShowWill()
        {
            // Enabled before the base step, so the animator is active while base.ShowWill runs;
            // the In state starts only after that step.
            _animator.enabled = true;

            yield return base.ShowWill();

            _animator.Play(_animationIn, -1, 0);
            // One frame passes so the played state is current before its length is read.
            yield return null;
            yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
        }

        /// <summary>
        /// Animator가 있는 경우 끔.
        /// </summary>
        public override void ShowDone()
        {
            base.ShowDone();
            _animator.enabled = false;
        }

        /// <summary>
        /// Animator가 있는 경우 실행
        /// defualt로 Out animation이 있는 경우 실행.
        /// </summary>
        /// <returns></returns>
        public override IEnumerator DimissWill()
        {
            yield return base.DimissWill();

            // Re-enabled here because ShowDone switched it off.
            _animator.enabled = true;
            _animator.Play(_animationOut, -1, 0);
            yield return null;
            yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
        }

        /// <summary>
        /// Animator가 있는 경우 끔.
        /// </summary>
        public override void DismissDone()
        {
            base.DismissDone();
            _animator.enabled = false;
        }

        #endregion
    }
}
