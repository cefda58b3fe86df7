/*
 * Wraps the wall pool and keeps a list of walls currently out, so a stage can return all of them
 * at once. PopWall initialises each wall as a plain wall or a hole. HoleData describes a span
 * along one side: its width and its lower and upper ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using FENLEVIA.Util;

namespace FENLEVIA.BoomThrow.Ingame
{
    public class WallFactory
    {
        private ObjectPool<Wall> wallPool;
        private List<Wall> wallList;

        public void InitWallFactory(Wall wallPrefab, Transform wallParent)
        {
            wallPool = new ObjectPool<Wall>(wallPrefab, "Wall", wallParent, 30, 10);
            wallList = new List<Wall>();
        }

        /// <summary>
        /// For plain walls, holeSize is passed to InitWall as the whole wall size, so the default
        /// zero vector gives a zero-size wall until it is resized.
        /// </summary>
        public Wall PopWall(bool isHoleWall = false, Vector2 holeSize = new Vector2())
        {
            Wall newWall = wallPool.Pop();
            if (isHoleWall) newWall.InitHoleWall(holeSize);
            else newWall.InitWall(holeSize);
            
            wallList.Add(newWall);
            return newWall;
        }

        public void PushWall(Wall wall)
        {
            // Walls that are not tracked are ignored, so pushing the same wall twice never puts it
            // in the pool twice.
            if (!wallList.Contains(wall)) return;
            wallList.Remove(wall);
            wallPool.Push(wall);
        }

        public void DestoryAllWalls()
        {
            foreach (var wall in wallList)
            {
                wallPool.Push(wall);
            }

            wallList.Clear();
        }
    }

    public class HoleInfo
    {
        public Direction dir;
        public float holePos;
    }

    public class HoleData
    {
        public float width;
        public Vector2 minMaxPos;

        public HoleData()
        {
        }

        public HoleData(float width, Vector2 minMaxPos)
        {
            this.width = width;
            this.minMaxPos = minMaxPos;
        }
    }
}
