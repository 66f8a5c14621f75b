using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does the Unity player's part: registers the scenes, loads Bar, runs frames and carries out the
    /// typed commands (press, release, tap, click, wait, show, quit).
    /// </summary>
    public class Player
    {
        readonly TextWriter output;
        readonly List<KeyCode> releaseNext = new List<KeyCode>();
        public int WaitFrames { get; private set; }

        public Player(TextWriter output)
        {
            this.output = output;
            Engine.Reset();
            Engine.RegisterScene("Bar", BarScene.Build);
            Engine.RegisterScene("ResolutionLoad", BarScene.BuildResolutionLoad);
            Application.LoadLevel("Bar");
            Frame();
            Frame();
        }

        public bool Quit { get { return Engine.QuitRequested; } }

        /// <summary>One frame; a tapped key comes up after it.</summary>
        public void Frame()
        {
            Engine.Frame();
            foreach (KeyCode key in releaseNext) Input.Release(key);
            releaseNext.Clear();
            if (WaitFrames > 0) WaitFrames--;
        }

        /// <summary>Carries out one command; false when it asks to quit.</summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "press": Input.Press(Key(arg)); break;
                case "release": Input.Release(Key(arg)); break;
                case "tap": Input.Press(Key(arg)); releaseNext.Add(Key(arg)); break;
                case "click": Click(arg); break;
                case "wait": WaitFrames = arg == "" ? 1 : int.Parse(arg); break;
                case "show": Show(); break;
                case "quit": return false;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
            return true;
        }

        static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

        /// <summary>Presses the active button of that name whose collider takes clicks, as a mouse click does.</summary>
        public void Click(string name)
        {
            AutoSpriteControlBase button = UnityEngine.Object.FindObjectsOfType<AutoSpriteControlBase>().FirstOrDefault(b => b.name == name && (b.collider == null || b.collider.enabled));
            if (button == null) { output.WriteLine("no active button " + name); return; }
            POINTER_INFO ptr = new POINTER_INFO { type = POINTER_INFO.POINTER_TYPE.MOUSE, evt = POINTER_INFO.INPUT_EVENT.PRESS };
            button.OnInput(ref ptr);
            Input.Press(KeyCode.Mouse0);
            releaseNext.Add(KeyCode.Mouse0);
        }

        /// <summary>
        /// Each active top-level object's active texts that are on the screen, a text's shadow copies
        /// once; a player's highlighted button is marked "P1>" or "P2>".
        /// </summary>
        public void Show()
        {
            ButtonManager buttons = ButtonManager.Instance;
            foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                string[] texts = root.GetComponentsInChildren<SpriteText>().Where(t => t.Text != "" && OnScreen(t) && t.transform.parent?.GetComponent<SpriteText>()?.Text != t.Text)
                    .Select(t => Mark(t, buttons, 1) + Mark(t, buttons, 2) + t.Text).ToArray();
                if (texts.Length > 0) output.WriteLine(root.name + ": " + string.Join(" | ", texts).Replace("\n", " / "));
            }
        }

        /// <summary>Seen by the game camera, or inside the 1920 x 1080 screen that the menus are laid out on.</summary>
        static bool OnScreen(SpriteText text)
        {
            Vector3 p = text.transform.position;
            return text.renderer == null || text.renderer.isVisible || Mathf.Abs(p.x) <= 960f && Mathf.Abs(p.y) <= 540f;
        }

        static string Mark(SpriteText text, ButtonManager buttons, int player)
        {
            ControllerButtons current = buttons == null ? null : player == 1 ? buttons.currentButton : buttons.currentButton2;
            return current != null && text.transform.parent == current.transform && (player == 1 || GameManager.Inst.numPlayers == 2) ? "P" + player + ">" : "";
        }
    }
}
