/*
 * A pooled wall segment that is either a plain wall tagged "Wall" or an open hole tagged "Hole",
 * with its sprite and collider sized to match. InitWall or InitHoleWall prepares a popped
 * instance, and ShowHoleAnimation then grows the hole sprite. OnTriggerdHole closes the hole: it
 * hands any bonus to IngameController, shrinks the hole sprite, retags the segment as a wall and
 * notifies OnDestoryHole listeners. Orientation comes from which dimension equals
 * GlobalValue.wallThinSize.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace FENLEVIA.BoomThrow.Ingame
{
    /// <summary>
    /// InitHoleWall sets this; ShowHoleAnimation and OnTriggerdHole read it, and it is nulled once
    /// the hole closes.
    /// </summary>
    public class HoleWallData
    {
        public Vector2 holeSize;
        public bool isHorizon;
        public HoleWallData(Vector2 holeSize, bool isHorizon)
        {
            this.holeSize = holeSize;
            this.isHorizon = isHorizon;
        }
    }

    public class Wall : MonoBehaviour, MPPreInit, MPRelease
    {
        [SerializeField] private SpriteRenderer _holeSpriteRenderer;
        private SpriteRenderer _spriteRenderer;
        private BoxCollider2D _collider2D;
        private bool _isHorizon;
        private bool _isHole;

        private HoleWallData _holeWallData;
        public System.Action<Wall> OnDestoryHole;
        public System.Action<Wall> OnDestoryWall;
        private Tweener _fillTweener;
        private Bonus _currBonus;

        /// <summary>
        /// Every other method uses these cached components, so this must run before any Init call.
        /// </summary>
        public void PreInit()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _collider2D = GetComponent<BoxCollider2D>();
        }

        public void InitWall(Vector2 wallSize)
        {
            // 해당 오브젝트 트리거에서 제외!!
            _collider2D.tag = "Wall";
            _isHole = false;
            // This is an exact float comparison. For example, (6, wallThinSize) is horizontal and
            // (wallThinSize, 6) is vertical.
            _isHorizon = wallSize.y == GlobalValue.wallThinSize;
            SetSpriteSize(wallSize, _isHorizon);
            _holeSpriteRenderer.size = Vector2.zero;
        }

        /// <summary>
        /// Clearing OnDestoryHole matters because each stage subscribes with +=. Without this, a
        /// reused segment would call the handler once per earlier use.
        /// </summary>
        public void Release()
        {
            _holeWallData = null;
            OnDestoryHole = null;
        }

        /// <summary>홀 생성!!</summary>
        public void InitHoleWall(Vector2 holeSize)
        {
            _collider2D.tag = "Hole";
            _isHole = true;
            _currBonus = null;
            _isHorizon = holeSize.y == GlobalValue.wallThinSize;
            _holeWallData = new HoleWallData(holeSize, _isHorizon);
            // Killing the old fill tween stops a shrink started by an earlier close from resizing
            // the hole sprite after reuse.
            if (_fillTweener != null) _fillTweener.Kill();
            // 가로!!
            SetSpriteSize(holeSize, _isHorizon, .0f, false);
            if (_isHorizon)
            {
                _collider2D.size = new Vector2(holeSize.x, holeSize.y);
            }
            else
            {
                _collider2D.size = new Vector2(holeSize.x, holeSize.y);
            }

            // The hole sprite starts at zero size so ShowHoleAnimation can grow it from nothing.
            _holeSpriteRenderer.size = Vector2.zero;
        }

        /// <summary>
        /// Grows the hole sprite along its long axis over 0.25 s. It needs _holeWallData, so it
        /// only works between InitHoleWall and the hole closing.
        /// </summary>
        public IEnumerator ShowHoleAnimation()
        {
            Vector2 holeSize = _holeWallData.holeSize;
            // 가로!!
            if (_isHorizon)
                yield return DOVirtual.Float(0f, holeSize.x, .25f, (value) => { _holeSpriteRenderer.size = new Vector2(value, holeSize.y); })
                            .WaitForCompletion();
            else
                yield return DOVirtual.Float(0f, holeSize.y, .25f, (value) => { _holeSpriteRenderer.size = new Vector2(holeSize.x, value); })
                            .WaitForCompletion();
        }

        /// <summary>
        /// Any time above zero only switches on animation: the sprite always grows from 0 over a
        /// fixed 0.4 s after the delay. The collider is resized at once either way.
        /// </summary>
        public void SetSpriteSize(Vector2 size, bool isHorizon, float time = 0f, bool isColliderAccept = true, float delay = 0f)
        {
            if (time > 0f)
            {
                if (isHorizon) DOVirtual.Float(0f, size.x, .4f, (value) => _spriteRenderer.size = new Vector2(value, size.y)).SetDelay(delay);
                else DOVirtual.Float(0f, size.y, .4f, (value) => _spriteRenderer.size = new Vector2(size.x, value)).SetDelay(delay);
            }
            else
            {
                _spriteRenderer.size = size;
            }

            if (isColliderAccept) _collider2D.size = size;
        }

        /// <summary>
        /// Order matters here. The bonus is handed over before listeners run, _holeWallData is read
        /// before it is nulled, and listeners run last so they see the segment already tagged
        /// "Wall".
        /// </summary>
        public void OnTriggerdHole()
        {
            _isHole = false;
            IngameController.Instance.ApplyBonus = _currBonus;
            // 가로!!
            if (_holeWallData.isHorizon)
                _fillTweener = DOVirtual.Float(_holeSpriteRenderer.size.x, 0f, .4f, (value) => { _holeSpriteRenderer.size = new Vector2(value, _holeSpriteRenderer.size.y); });
            else
                _fillTweener = DOVirtual.Float(_holeSpriteRenderer.size.y, 0f, .4f, (value) => { _holeSpriteRenderer.size = new Vector2(_holeSpriteRenderer.size.x, value); });

            _collider2D.tag = "Wall";
            _holeWallData = null;
            OnDestoryHole?.Invoke(this);
        }

        /// <summary>
        /// Passing null clears the bonus; the stored value is handed to IngameController only when
        /// the hole closes.
        /// </summary>
        public void SetBonus(Bonus bonus)
        {
            _currBonus = bonus;
        }
    }
}
