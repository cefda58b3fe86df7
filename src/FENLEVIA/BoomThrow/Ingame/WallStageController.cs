/*
 * Builds each stage's four walls. SetStage picks a difficulty, clears old walls, resets the
 * per-side hole lists, and fills them randomly from hole ids or takes a tutorial layout.
 * MakeAllDirectionsWalls then lays alternating plain and hole segments along each side and joins
 * all holes into one visiting list. It starts the combo count and animates each hole in turn. When
 * a hole closes, OnDestoryHole finds the next hole in that list for combos and reports to
 * IngameController. InitWallStageController must run before anything else here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using FENLEVIA.Util;
using FENLEVIA.BoomThrow.Extensions;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class WallStageController : Singleton<WallStageController>
    {
        //========================= property ==============================================
        public Wall wallPrefab;
        public WallFactory wallFactory;
        public SpriteRenderer wallSpriteRenderer;
        public Transform wallStageParent;
        public Transform leftPivot;
        public Transform rightPivot;
        public Transform upPivot;
        public Transform downPivot;
        //======================== property private =======================================
        private DiffcultySetting[] _diffcultySettings;
        private HoleSetting[] _holeSettings;
        /// <summary>
        /// Usable length of the horizontal (x) and vertical (y) sides; positions run from -half to
        /// +half around each side's pivot.
        /// </summary>
        private Vector2 _totalSize;
        private float _minHoleInterval;
        /// <summary>
        /// Per side, the holes are sorted by upper end in descending order; both the gap search and
        /// wall building depend on that order.
        /// </summary>
        private Dictionary<Direction, List<HoleData>> _holeInfoDictionary;
        private float wallThinSize;
        /// <summary>
        /// Open holes in visiting order, used for next-hole lookups, bonus placement and the
        /// all-closed check.
        /// </summary>
        private List<Wall> _currWallHoleList;

        //=====================System Methods===========================
        public void InitWallStageController()
        {
            GameSetting gameSetting = SdbInstance<GameSetting>.Get();
            _diffcultySettings = gameSetting.difficultySettings;
            _holeSettings = gameSetting.holeSettings;
            _minHoleInterval = gameSetting.minHoleInterval;

            wallFactory = new WallFactory();
            wallFactory.InitWallFactory(wallPrefab, wallStageParent);

            _totalSize = GetTotalWallSize();
            _holeInfoDictionary = new Dictionary<Direction, List<HoleData>>();
            _currWallHoleList = new List<Wall>();
            wallThinSize = GlobalValue.wallThinSize;
        }

        private Vector2 GetTotalWallSize()
        {
            // Drawn size minus two thirds of the sprite's native width, and minus 0.8 of its
            // native height. For example, drawn 12 by 20 with native 3 by 5 gives 10 by 16.
            return new Vector2(wallSpriteRenderer.size.x - (wallSpriteRenderer.sprite.bounds.size.x * 2f / 3f),
                wallSpriteRenderer.size.y - ((wallSpriteRenderer.sprite.bounds.size.y * .8f)));
        }

        //========================Public Methods===========================
        public bool IsAnimating { get; private set; }

        /// <summary>다음 스테이지로 넘어감 벽을 새롭게 구성함!!</summary>
        /// <param name="motorTurnisRight">모터의 회전방향 정보!</param>
        /// <param name="tutoHoleDic">튜토리얼용 홀 데이터 있으면 해당 데이터로 설정!!
        ///없으면 일반적인 벽 셋팅!!</param>
        public IEnumerator SetStage(int stageIdx, bool motorTurnisRight, Dictionary<Direction, List<HoleData>> tutoHoleDic = null)
        {
            // IsAnimating stays true through the rebuild and the hole-by-hole animation, and turns
            // false only when the coroutine finishes.
            IsAnimating = true;
            int currStageIdx = GetSuitableStage(stageIdx);
            // 스테이지 정보를 가져옴
            DiffcultySetting currStageDiffculty = _diffcultySettings[currStageIdx];
            // 홀 리스트 컨테이너 초기화
            _currWallHoleList.Clear();
            // 스폰된 벽들 해체!..
            AllWallDestory();
            // 홀 정보 딕셔너리 초기화
            ResetHoleInfoDic(motorTurnisRight);

            if (tutoHoleDic == null)
            {   // 튜토리얼용 벽이 없으면..
                SetHolesInfo(currStageDiffculty.holeIds);
            }
            else
            {   // 있으면 대입..!!
                // The caller's dictionary becomes the field itself. The next ResetHoleInfoDic
                // clears that same object, emptying the caller's data too.
                _holeInfoDictionary = tutoHoleDic;
            }

            // 홀 정보를 이용하여 벽 생성
            yield return MakeAllDirectionsWalls(motorTurnisRight);
            IsAnimating = false;
        }

        /// <summary>
        /// Clamps to the last setting. For example, with 5 settings, any index of 4 or more gives
        /// 4; smaller indices pass through unchanged.
        /// </summary>
        private int GetSuitableStage(int stageIdx)
        {
            int maxIdx = _diffcultySettings.Length - 1;
            return (stageIdx >= maxIdx) ? maxIdx : stageIdx;
        }

        /// <summary>모든 벽을 해체!!</summary>
        public void AllWallDestory()
        {
            wallFactory.DestoryAllWalls();
        }

        /// <summary>
        /// Keys are added Up, Right, Down, Left for right rotation and Up, Left, Down, Right
        /// otherwise. MakeAllDirectionsWalls appends holes while enumerating this dictionary.
        /// </summary>
        private void ResetHoleInfoDic(bool motorTurnisRight)
        {
            _holeInfoDictionary.Clear();
            if (motorTurnisRight)
            {
                _holeInfoDictionary.Add(Direction.Up, new List<HoleData>());
                _holeInfoDictionary.Add(Direction.Right, new List<HoleData>());
                _holeInfoDictionary.Add(Direction.Down, new List<HoleData>());
                _holeInfoDictionary.Add(Direction.Left, new List<HoleData>());
            }
            else
            {
                _holeInfoDictionary.Add(Direction.Up, new List<HoleData>());
                _holeInfoDictionary.Add(Direction.Left, new List<HoleData>());
                _holeInfoDictionary.Add(Direction.Down, new List<HoleData>());
                _holeInfoDictionary.Add(Direction.Right, new List<HoleData>());
            }
        }

        /// <summary>
        /// For each hole id, tries the four sides in random order. On each side it collects the
        /// free gaps between stored holes that are wider than the hole, picks one gap and a random
        /// centre inside it, stores the hole padded by _minHoleInterval, and stops. A hole that
        /// fits no side is dropped. The padding is removed once all ids are placed.
        /// </summary>
        private void SetHolesInfo(int[] holeIds)
        {
            for (int i = 0; i < holeIds.Length; i++)
            {
                int j = 0;
                Direction[] directions = GetRandom4Dirctions();
                // 홀 아이디
                int holeId = holeIds[i];
                // 홀 실제 사이즈!!
                float holeSize = _holeSettings[holeId].width * GlobalGameValue.targetScale;
                List<HoleData> holeDataList = new List<HoleData>();
                for (; j < directions.Length; j++)
                {
                    Direction direction = directions[j];
                    List<HoleData> currDiretionHoleList = _holeInfoDictionary[direction];

                    // 1. 가로+다. 2. 세로+좌, 3. 가로 + 하, 4. 세로 +우 인지 확인!!
                    // 먼저 가로, 세로 체크
                    float totalSize = (direction == Direction.Up || direction == Direction.Down) ?
                                            _totalSize.x : _totalSize.y;
                    // The walk starts at the side's upper end and moves down, matching the
                    // descending sort.
                    float prevPos = totalSize / 2f;
                    holeDataList.Clear();
                    float tempWidth = 0f;

                    for (int k = 0; k < currDiretionHoleList.Count; k++)
                    {
                        // The gap runs from prevPos down to the next stored hole's upper end. For
                        // example, on a side of length 10 with one stored hole (1,3), the gaps are
                        // (3,5) of width 2 and (-5,1) of width 6; a 2.5 hole fits only the second,
                        // since the test is strict.
                        tempWidth = prevPos - currDiretionHoleList[k].minMaxPos.y;
                        if (tempWidth > holeSize)
                        {
                            holeDataList.Add(new HoleData(tempWidth,
                                        new Vector2(prevPos - tempWidth, prevPos)));
                        }

                        prevPos = currDiretionHoleList[k].minMaxPos.x;
                    }

                    // Closes the walk with the gap from the last hole's lower end to the side's
                    // lower end, which is -half.
                    tempWidth = prevPos - -(totalSize / 2f);

                    if (tempWidth > holeSize)
                    {
                        holeDataList.Add(new HoleData(tempWidth,
                                        new Vector2(prevPos - tempWidth, prevPos)));
                    }

                    if (holeDataList.Count > 0)
                    {   // 3가지 조건일 경우.. => 빈칸이 있을 경우에!!
                        HoleData randomHole = holeDataList[UnityEngine.Random.Range(0, holeDataList.Count)];
                        float sizeHalf = holeSize / 2;
                        // Limits the centre so the unpadded hole stays inside the gap. For
                        // example, gap (-5,1) with size 2.5 allows centres from -3.75 to -0.25.
                        // Gaps are measured against padded holes, so a new hole's edge is at least
                        // _minHoleInterval from an earlier hole's edge.
                        float minRand = randomHole.minMaxPos.x + sizeHalf;
                        float maxRand = randomHole.minMaxPos.y - sizeHalf;
                        float midPoint = UnityEngine.Random.Range(minRand, maxRand);
                        // Stores the hole padded on both sides. For example, a centre of -2, size
                        // 2.5 and interval 0.5 store width 3.5 over (-3.75,-0.25).
                        var holeData = new HoleData(holeSize + _minHoleInterval * 2f, new Vector2(midPoint - sizeHalf - _minHoleInterval, midPoint + sizeHalf + _minHoleInterval));
                        currDiretionHoleList.Add(holeData);
                        // 정렬 하는 코드 왜냐?! 벽을 만들때 순차적으로 만들어줘야하기 때문!!
                        currDiretionHoleList.Sort((HoleData holeDataA, HoleData holeDataB) =>
                        {
                            if (holeDataA.minMaxPos.y > holeDataB.minMaxPos.y)
                                return -1;
                            else if (holeDataA.minMaxPos.y < holeDataB.minMaxPos.y)
                                return 1;
                            else
                                return 0;
                        });
                        // Stopping here places each hole id on at most one side.
                        break;
                    }
                }
            }

            foreach (var currDiretion in _holeInfoDictionary)
            {
                foreach (var data in currDiretion.Value)
                {
                    // Removes the padding. For example, (-3.75,-0.25) with width 3.5 becomes
                    // (-3.25,-0.75) with width 2.5.
                    data.width -= _minHoleInterval * 2f;
                    data.minMaxPos += new Vector2(_minHoleInterval, -_minHoleInterval);
                }
            }
        }

        /// <summary>
        /// Returns the four directions in random order: each draw is repeated until it differs from
        /// those already picked.
        /// </summary>
        private Direction[] GetRandom4Dirctions()
        {
            Direction[] directions = new Direction[4];
            for (int i = 0; i < directions.Length; i++)
            {
                // 방향을 랜덤으로 지정하지만 두개 이상 나온 방향일 경우 재생성해준다.
                Direction direction = Direction.None;
                while (true)
                {
                    bool isContains = false;
                    // Range is exclusive at the top for ints, so this draws from 1 up to the
                    // number of Direction members minus one.
                    direction = (Direction)UnityEngine.Random.Range(1, Enum.GetValues(typeof(Direction)).Length);
                    for (int j = 0; j < i; j++)
                    {
                        if (direction == directions[j])
                        {
                            isContains = true;
                            break;
                        }
                    }

                    if (!isContains) break;
                }

                directions[i] = direction;
            }
            return directions;
        }

        /// <summary>
        /// For each side, walks from the upper end down: a plain wall from prevPos to the hole's
        /// upper end, then the hole, then a final plain wall to the lower end. For example, on a
        /// side of length 10 with hole (-3.25,-0.75), the first wall has width 5.75 at 2.125, the
        /// hole sits at -2, and the last wall has width 1.75 at -4.125.
        /// </summary>
        private IEnumerator MakeAllDirectionsWalls(bool motorTurnisRight)
        {
            // 1개 방향의 홀 리스트
            List<Wall> currDirectionHoleList = new List<Wall>();
            // 생성!!
            foreach (var currDirection in _holeInfoDictionary)
            {
                // 현재 방향
                Direction direction = currDirection.Key;
                // 홀 정보
                List<HoleData> currDiretionHoleList = currDirection.Value;
                // 현재 방향의 부모
                Transform currDirectionParent = GetPivot(direction);

                currDirectionHoleList.Clear();
                // 가로율 세로인가요?!!
                bool isHorizonDirection = (direction == Direction.Up || direction == Direction.Down);

                float totalSize = (isHorizonDirection) ?
                                        _totalSize.x : _totalSize.y;
                float prevPos = totalSize / 2f;
                float tempWidth = 0f;

                // 셋팅된 데이터로 벽을 생성!!
                for (int j = 0; j < currDiretionHoleList.Count; j++)
                {

                    // 벽 만들기!!!
                    // 현재 위치까지 벽의 사이즈 구하기!
                    tempWidth = Mathf.Abs(prevPos - currDiretionHoleList[j].minMaxPos.y);
                    // A hole that touches the previous edge leaves zero width, so no plain wall is
                    // made.
                    if (tempWidth > 0f)
                    {
                        // 거리 구하기
                        float mid = currDiretionHoleList[j].minMaxPos.y + tempWidth / 2f;
                        // 일반 벽을 팝함!
                        var newWall = wallFactory.PopWall(false, isHorizonDirection ?
                                        new Vector2(tempWidth, wallThinSize) : new Vector2(wallThinSize, tempWidth));

                        // 홀 벽 부모를 셋해준 후 밑으로 내려서 이어 붙임
                        newWall.transform.SetParent(currDirectionParent, true);
                        // 방향에 따라 벽의 위치를 지정하고 정렬 해줌!
                        if (isHorizonDirection)
                        {
                            newWall.transform.localPosition = new Vector2(mid, 0f);
                            newWall.SetSpriteSize(new Vector2(tempWidth, wallThinSize), true);
                        }
                        else
                        {
                            newWall.transform.localPosition = new Vector2(0f, mid);
                            newWall.SetSpriteSize(new Vector2(wallThinSize, tempWidth), false);
                        }
                    }

                    prevPos = currDiretionHoleList[j].minMaxPos.x;

                    // 홀 벽 만들기
                    float midPos = currDiretionHoleList[j].minMaxPos.x + currDiretionHoleList[j].width / 2f;
                    // 홀을 팝함!
                    var newHole = wallFactory.PopWall(true, isHorizonDirection ?
                                    new Vector2(currDiretionHoleList[j].width, wallThinSize) : new Vector2(wallThinSize, currDiretionHoleList[j].width));

                    // 홀 벽 부모를 셋해준 후 밑으로 내려서 이어 붙임
                    newHole.transform.SetParent(currDirectionParent, true);
                    // 방향에 따라 벽의 위치를 지정하고 정렬 해줌!
                    if (isHorizonDirection)
                        newHole.transform.localPosition = new Vector2(midPos, 0f);
                    else
                        newHole.transform.localPosition = new Vector2(0f, midPos);

                    // Uses += subscription; Wall.Release removes it when the segment goes back to
                    // the pool.
                    newHole.OnDestoryHole += OnDestoryHole;
                    currDirectionHoleList.Add(newHole);
                }

                // 마지막 벽 길이 구하고 만들기!
                tempWidth = Mathf.Abs(prevPos - -(totalSize / 2f));
                if (tempWidth > 0f)
                {
                    // 거리 구하기 
                    float lastMid = prevPos - tempWidth / 2f;
                    // 일반 벽을 팝함!
                    var newWall = wallFactory.PopWall();

                    // 홀 벽 부모를 셋해준 후 밑으로 내려서 이어 붙임
                    newWall.transform.SetParent(currDirectionParent, false);
                    // 방향에 따라 벽의 위치를 지정하고 정렬 해줌!
                    if (isHorizonDirection)
                    {
                        newWall.transform.localPosition = new Vector2(lastMid, 0f);
                        newWall.SetSpriteSize(new Vector2(tempWidth, wallThinSize), true);
                    }
                    else
                    {
                        newWall.transform.localPosition = new Vector2(0f, lastMid);
                        newWall.SetSpriteSize(new Vector2(wallThinSize, tempWidth), false);
                    }
                }

                // Each side's holes are listed from the positive end of its axis to the negative
                // end. These reversals flip Left and Up for right rotation, and Right and Down
                // otherwise, before the sides are joined into the visiting order.
                if (motorTurnisRight)
                {
                    if (currDirection.Key == Direction.Left || currDirection.Key == Direction.Up)
                        currDirectionHoleList.Reverse();
                }
                else
                {
                    if (currDirection.Key == Direction.Right || currDirection.Key == Direction.Down)
                        currDirectionHoleList.Reverse();
                }

                _currWallHoleList.AddRange(currDirectionHoleList);
            }

            // 콤보 시작!!
            ComboController.Instance.OnStartedStage(_currWallHoleList.Count);

            // 생성된 홀들 애니메이션!!
            foreach (var holeWall in _currWallHoleList)
            {
                // Holes animate one at a time for 0.25 s each, so the stage's build time grows
                // with the number of holes.
                yield return holeWall.ShowHoleAnimation();
            }
        }

        private Transform GetPivot(Direction direction)
        {
            switch (direction)
            {
                case Direction.Up:
                    return upPivot;
                case Direction.Down:
                    return downPivot;
                case Direction.Left:
                    return leftPivot;
                case Direction.Right:
                    return rightPivot;
            }

            // Reached for any value other than the four sides, such as Direction.None.
            throw new UnityEngine.UnityException("It's wrong direction!");
        }

        public void OnDestoryHole(Wall wallHole)
        {
            // Walls from an earlier stage or already removed are ignored, so a second report of
            // the same hole does nothing.
            if (!_currWallHoleList.Contains(wallHole)) return;
            Wall nextHole = null;
            // 다음 홀 구하기
            if (_currWallHoleList.Count >= 2)
                nextHole = GetNextHoleWall(wallHole);
            _currWallHoleList.Remove(wallHole);

            ComboController.Instance.AddCombo(wallHole, nextHole);

            IngameController.Instance.OnHoleClose();
            if (_currWallHoleList.Count == 0)
            {
                IngameController.Instance.OnAllHolesClose();
            }
        }

        private Wall GetNextHoleWall(Wall startWall)
        {
            // Wraps around. For example, with 3 holes, closing index 2 gives index 0.
            int nextHoleIdx = (_currWallHoleList.IndexOf(startWall) + 1);
            if (nextHoleIdx == _currWallHoleList.Count)
                nextHoleIdx = 0;

            return _currWallHoleList[nextHoleIdx];
        }

        public bool IsLastHole()
        {
            return _currWallHoleList.Count == 1;
        }

        public bool IsEmptyHole()
        {
            return _currWallHoleList.Count == 0;
        }

        /// <summary> 현재 맵의 홀 하나에 보너스 적용!! </summary>
        public void BatchBonusInCanHoles(Bonus bonus)
        {
            // With no open holes, logs an error and places no bonus.
            if (_currWallHoleList.Count == 0)
            {
                Debug.LogError("Can't land Bonus!!");
                return;
            }
            var nextWall = ComboController.Instance.CheckNextWall;

            Wall targetHoleWall = null;
            // Prefers the combo's next wall once a combo has started; otherwise picks a random
            // open hole.
            if (ComboController.Instance.IsStarted && nextWall != null)
            {
                targetHoleWall = nextWall;
            }
            else
                targetHoleWall = _currWallHoleList.UnityRandomInList();

            if (targetHoleWall == null) return;
            targetHoleWall.SetBonus(bonus);
            // The bonus object is moved onto the chosen hole and shown there; the hole hands the
            // bonus to IngameController when it closes.
            bonus.transform.position = targetHoleWall.transform.position;
            bonus.ShowBonus(targetHoleWall.transform.position);
        }

        /// <summary>
        /// Only holes still open are cleared; closed holes have already left the list.
        /// </summary>
        public void AllWallBonusReset(){
            foreach(var wall in _currWallHoleList){
                wall.SetBonus(null);
            }
        } 
    }
}
