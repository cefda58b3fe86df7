// Starts the player's scene on a fresh data folder, the way a user starts the game, and keeps what it prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FENLEVIA;
using FENLEVIA.BoomThrow.Data;
using FENLEVIA.Native;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public record Thing(string Name, string Tag, string Sprite, float X, float Y, float Width, float Height, float Rotation);

    public class Game
    {
        private readonly StringWriter _output = new StringWriter();

        public Player.Player Player { get; }

        public string DataPath { get; }

        public Game(string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("STUB_PERSISTENT_DATA_PATH", DataPath);
            ResetStatics();
            Console.SetOut(_output);
            Player = new Player.Player(_output);
            Player.Start();
            UnityEngine.Random.InitState(1);
        }

        // A new process would start the game's static values afresh: the same is done here before each start.
        private static void ResetStatics()
        {
            GlobalValue.newBoomId = 0;
            GlobalValue.isImmediatelyGetBoom = false;
            GlobalValue.currInterCount = 0;
            GlobalValue.isGoResult = false;
            GlobalValue.coinRewardInResultBanner = false;
            foreach (var field in new[] { "storeController", "extensionProvider" })
            {
                typeof(BillingManager).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
        }

        // Runs the commands and returns what they printed.
        public string Run(params string[] commands)
        {
            _output.GetStringBuilder().Clear();
            foreach (var command in commands)
            {
                Player.Execute(command);
            }

            return _output.ToString();
        }

        // The visible sprites, as the world command prints them.
        public List<Thing> World()
        {
            var things = new List<Thing>();
            foreach (Match m in Regex.Matches(Run("world"), @"^(.+) \[(.*)\] (\S*) at \((\S+), (\S+)\) size \((\S+), (\S+)\) rot (\S+)$", RegexOptions.Multiline))
            {
                float F(int i) => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
                things.Add(new Thing(m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value, F(4), F(5), F(6), F(7), F(8)));
            }

            return things;
        }

        public List<Thing> Holes() => World().Where(t => t.Tag == "Hole").ToList();

        // Starts a game from the Title scene; with the tutorial already played it goes straight to stage 1.
        public void StartGame(bool tutorialPlayed = true)
        {
            GameDataManager.Instance.userInfo.isPlayedTutorial = tutorialPlayed;
            Run("click Start", "wait 3");
        }

        public void ThrowAt(Thing thing) => ThrowAt(thing.X, thing.Y);

        // Plays on: closes the given number of holes, then throws at a wall, and prints what follows.
        public string Lose(int holes = 0)
        {
            for (var i = 0; i < holes; i++)
            {
                ThrowAt(Holes()[0]);
            }

            ThrowAtWall();
            return Run("wait 3", "screen");
        }

        // Throws the bomb at a stretch of wall away from every hole.
        public void ThrowAtWall()
        {
            var holes = Holes();
            var wall = new[] { new Vector2(0, -7), new Vector2(0, 7), new Vector2(-4.6f, 0), new Vector2(4.6f, 0) }
                .First(p => holes.All(h => Vector2.Distance(p, new Vector2(h.X, h.Y)) > 2.5f));
            ThrowAt(wall.x, wall.y);
        }

        // Waits, a frame at a time, until the motor's stick points at the given spot, then taps and lets the bomb fly.
        public void ThrowAt(float x, float y)
        {
            var target = Math.Atan2(-x, y) * 180 / Math.PI;
            for (var frame = 0; frame < 600; frame++)
            {
                var stick = World().First(t => t.Name == "StickSprite");
                if (Math.Abs(((stick.Rotation - target) % 360 + 540) % 360 - 180) < 3.5)
                {
                    Run("tap", "wait 1");
                    return;
                }

                Run("wait 0.0167");
            }

            throw new Exception("The motor never pointed at " + x + ", " + y);
        }
    }
}
