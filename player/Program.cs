// The start: does the engine's part of starting the game (its one scene, then frames of 1/60 s) and reads one
// command a line from standard input, or from a file given as argument. The tests drive the same Player class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Player
{
    /// <summary>
    /// Runs the game from text commands. Start builds the scene, and Execute takes one line at a
    /// time. Each command that changes input or engine state then runs frames through EngineHost,
    /// so its effects show in later output.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Every printed line goes here: screen and world dumps, the unknown-command and
        /// nothing-to-click messages, and the quit notice.
        /// </summary>
        private readonly TextWriter _out;

        /// <summary>
        /// Set by the quit command, or when the game asks to quit during a frame. After that,
        /// Execute ignores every line and Wait runs no more frames.
        /// </summary>
        public bool Quitted { get; private set; }

        public Player(TextWriter output)
        {
            _out = output;
        }

        public void Start()
        {
            // A STUB_WWW_ROOT that is already set is kept; otherwise it points at the
            // cross-promotion folder beside the program.
            if (Environment.GetEnvironmentVariable("STUB_WWW_ROOT") == null)
            {
                Environment.SetEnvironmentVariable("STUB_WWW_ROOT", Path.Combine(AppContext.BaseDirectory, "cross-promotion"));
            }

            // Engine state is reset before the product name, version and scene are set up.
            EngineHost.Reset();
            Application.productName = "Game";
            Application.version = "1.0.0";
            MainScene.Build();
            // One second of frames (60) runs before the first command is read.
            Wait(1f);
        }

        public void Execute(string line)
        {
            // The line is split on spaces with empty entries dropped, so "  wait   2 " gives the
            // words "wait" and "2".
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // A blank line, or any line after a quit, does nothing, not even the unknown-command
            // message.
            if (words.Length == 0 || Quitted)
            {
                return;
            }

            switch (words[0])
            {
                case "tap":
                    // tap and back each set one of SetInput's three flags and run a single frame;
                    // click sets the third flag after its handlers have run.
                    EngineHost.SetInput(true, false, false);
                    Frame();
                    break;
                case "click":
                    // The rest of the line is joined with single spaces to form the target, so
                    // "click Play   2" looks for "Play 2".
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "back":
                    EngineHost.SetInput(false, true, false);
                    Frame();
                    break;
                // wait takes exactly one number, read in invariant culture so "0.5" works under
                // any locale; "wait x" or "wait 1 2" falls through to the unknown-command message.
                case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                    Wait(seconds);
                    break;
                case "screen":
                    foreach (var root in EngineHost.Roots.ToArray())
                    {
                        PrintScreen(root.transform, 0, 1f);
                    }

                    // Music lists each looping AudioSource that is playing, by its clip's name.
                    foreach (var source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.loop && s.isPlaying))
                    {
                        _out.WriteLine("Music: " + source.clip.name);
                    }

                    break;
                case "world":
                    // Only enabled renderers that have a sprite are passed on; PrintSprite then
                    // drops those of zero size or zero alpha.
                    foreach (var renderer in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null))
                    {
                        PrintSprite(renderer);
                    }

                    break;
                case "pause":
                    // pause and resume pass the flag to EngineHost and run one frame so the change
                    // takes effect.
                    EngineHost.Pause(true);
                    Frame();
                    break;
                case "resume":
                    EngineHost.Pause(false);
                    Frame();
                    break;
                case "quit":
                    // A quit given as a command prints nothing, unlike a quit the game requests
                    // during Frame.
                    EngineHost.Quit();
                    Quitted = true;
                    break;
                default:
                    _out.WriteLine("Unknown command: " + line.Trim());
                    break;
            }
        }

        public void Wait(float seconds)
        {
            // The frame count is seconds × 60, rounded: wait 0.5 runs 30 frames, while wait 0.001
            // or a negative time runs none. The loop also stops as soon as the game quits.
            for (var i = 0; i < Mathf.RoundToInt(seconds * 60) && !Quitted; i++)
            {
                Frame();
            }
        }

        private void Frame()
        {
            EngineHost.Frame();
            // A quit the game requested is carried out and reported once; Quitted then stops Wait
            // and all later commands.
            if (EngineHost.QuitRequested && !Quitted)
            {
                EngineHost.Quit();
                Quitted = true;
                _out.WriteLine("The game quit.");
            }
        }

        // NAME, or NAME N for the N-th visible one of that name.
        private void Click(string target)
        {
            // The whole target is tried as a name first. Only when nothing matches and the last
            // word is an integer is that word read as the index, so a button really named "Level
            // 2" wins over the second "Level".
            var found = FindClickable(target);
            var index = 1;
            var words = target.Split(' ');
            if (found.Count == 0 && words.Length > 1 && int.TryParse(words[^1], out index))
            {
                found = FindClickable(string.Join(" ", words.Take(words.Length - 1)));
            }

            // An index below 1, or above the number of matches, prints the message. For example,
            // "click Star 3" with two visible Stars finds nothing to click.
            if (index < 1 || found.Count < index)
            {
                _out.WriteLine("Nothing visible to click named " + target);
                return;
            }

            // Matches are listed depth-first through the roots in order, and N counts along that
            // order.
            var go = found[index - 1];
            var pointer = new PointerEventData(EventSystem.current);
            // Pointer down, then pointer up, go to every handler on the object, all with the same
            // PointerEventData.
            foreach (var handler in go.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(pointer);
            }

            foreach (var handler in go.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(pointer);
            }

            // A Toggle is flipped directly; otherwise the object's Button runs its onClick
            // listeners.
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = !toggle.isOn;
            }
            else
            {
                go.GetComponent<Button>().onClick.Invoke();
            }

            // The click input flag is set only after the handlers have run, and one frame then
            // lets the game react.
            EngineHost.SetInput(false, false, true);
            Frame();
        }

        /// <summary>
        /// Walks each root depth-first and collects every object the name could click.
        /// </summary>
        private static List<GameObject> FindClickable(string name)
        {
            var found = new List<GameObject>();
            foreach (var root in EngineHost.Roots.ToArray())
            {
                FindClickable(root.transform, name, 1f, found);
            }

            return found;
        }

        private static void FindClickable(Transform t, string name, float alpha, List<GameObject> found)
        {
            var group = t.GetComponent<CanvasGroup>();
            // A whole branch is skipped when it is inactive, or when its CanvasGroup is not
            // interactable or does not block raycasts; its children are never searched.
            if (!t.gameObject.activeInHierarchy || (group != null && (!group.interactable || !group.blocksRaycasts)))
            {
                return;
            }

            // Alpha multiplies down the tree, so a group at 0.5 under another at 0.5 gives 0.25; a
            // zero anywhere hides the whole branch.
            alpha *= group != null ? group.alpha : 1f;
            if (alpha <= 0f)
            {
                return;
            }

            var selectable = t.GetComponent<Selectable>();
            // Names are compared with "(Clone)" removed, and the Selectable must be interactable.
            // The children of a match are still searched.
            if (t.name.Replace("(Clone)", "") == name && selectable != null && selectable.interactable)
            {
                found.Add(t.gameObject);
            }

            foreach (Transform child in t)
            {
                FindClickable(child, name, alpha, found);
            }
        }

        // Prints the visible interface: each shown panel that holds something, and its texts, pictures and
        // buttons, indented under their parents.
        private void PrintScreen(Transform t, int depth, float alpha)
        {
            // Lines are collected before any are written, because CollectScreen may remove or
            // un-indent a parent's line once its children are known.
            var lines = new List<string>();
            CollectScreen(t, 0, alpha, lines);
            foreach (var line in lines)
            {
                _out.WriteLine(line);
            }
        }

        /// <summary>
        /// Adds one line per shown object: two spaces of indent per depth, the name without
        /// "(Clone)", then its parts. Unlike FindClickable, it keeps groups that are not
        /// interactable.
        /// </summary>
        private static void CollectScreen(Transform t, int depth, float alpha, List<string> lines)
        {
            var group = t.GetComponent<CanvasGroup>();
            alpha *= group != null ? group.alpha : 1f;
            if (!t.gameObject.activeInHierarchy || alpha <= 0f)
            {
                return;
            }

            var parts = new List<string>();
            var text = t.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                // A legacy Text and a TMP_Text each add their own text, each after ": ".
                parts.Add(": " + text.text);
            }

            var mesh = t.GetComponent<TMP_Text>();
            if (mesh != null && !string.IsNullOrEmpty(mesh.text))
            {
                parts.Add(": " + mesh.text);
            }

            var image = t.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
            {
                // A sprite with an empty name prints as [picture].
                parts.Add(" [" + (image.sprite.name == "" ? "picture" : image.sprite.name) + "]");
            }

            // A fill below 1 prints with two decimals, so 0.333 shows as " fill 0.33". This is
            // checked even when the image is disabled or has no sprite.
            if (image != null && image.fillAmount < 1f)
            {
                parts.Add(" fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }

            var video = t.GetComponent<VideoPlayer>();
            if (video != null && video.isPlaying)
            {
                // Only the file name of the video URL is printed.
                parts.Add(" playing " + Path.GetFileName(video.url));
            }

            var toggle = t.GetComponent<Toggle>();
            var button = t.GetComponent<Button>();
            // A Toggle shows (on) or (off) and then no button marker, even when a Button is also
            // present.
            if (toggle != null)
            {
                parts.Add(toggle.isOn ? " (on)" : " (off)");
            }
            else if (button != null)
            {
                parts.Add(button.interactable ? " (button)" : " (disabled)");
            }

            var line = new string(' ', depth * 2) + t.name.Replace("(Clone)", "") + string.Concat(parts);
            // start marks this object's line, so its children's lines follow it and can be edited
            // as one block.
            var start = lines.Count;
            lines.Add(line);
            foreach (Transform child in t)
            {
                CollectScreen(child, depth + 1, alpha, lines);
            }

            // A panel with nothing to show inside is left out, and so is a bare container, whose children move up.
            if (parts.Count == 0)
            {
                // With no parts, the line is removed, and it stays gone when no child printed
                // anything either.
                lines.RemoveAt(start);
                if (lines.Count == start)
                {
                    return;
                }

                // A bare object with no CanvasGroup or Canvas drops out, and every line below it
                // loses two spaces; each such line has at least two. For example, a Holder at
                // depth 1 with an OK button under it turns "    OK (button)" into "  OK (button)".
                // A group or canvas keeps its name line above its content.
                if (group == null && t.GetComponent<Canvas>() == null)
                {
                    for (var i = start; i < lines.Count; i++)
                    {
                        lines[i] = lines[i].Substring(2);
                    }
                }
                else
                {
                    lines.Insert(start, line);
                }
            }
        }

        private void PrintSprite(SpriteRenderer renderer)
        {
            var t = renderer.transform;
            // Size is the renderer's size times the lossy scale, so size (1, 2) at scale (2, 0.5)
            // gives (2, 1).
            var size = Vector2.Scale(renderer.size, t.lossyScale);
            if (size.x == 0f || size.y == 0f || renderer.color.a <= 0f)
            {
                return;
            }

            // Position and size print with two decimals and the z rotation in whole degrees, all
            // in invariant culture.
            _out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1}] {2} at ({3:0.00}, {4:0.00}) size ({5:0.00}, {6:0.00}) rot {7:0}",
                t.name, t.gameObject.tag, renderer.sprite.name, t.position.x, t.position.y, size.x, size.y, t.eulerAngles.z));
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            var player = new Player(Console.Out);
            player.Start();
            // Commands come from the file named by the first argument, or else from standard
            // input.
            var input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            string line;
            // Reading stops at the end of input or once the game has quit.
            while (!player.Quitted && (line = input.ReadLine()) != null)
            {
                player.Execute(line);
            }

            // A final quit is always sent; when the game has already quit, Execute ignores it.
            player.Execute("quit");
            return 0;
        }
    }
}
