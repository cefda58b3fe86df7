// Starts the player's scene on a fresh data folder, the way a user starts the game, and keeps what it prints.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Game
    {
        private readonly StringWriter _output = new StringWriter();

        public Player.Player Player { get; }

        public string DataPath { get; }

        public Game(string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("STUB_PERSISTENT_DATA_PATH", DataPath);
            UnityEngine.Random.InitState(1);
            Player = new Player.Player(_output);
            Player.Start();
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
    }
}
