// The start: opens the main menu as the engine does on launch, then plays the commands typed on stdin
// (one per line or separated by ';', '#' starts a comment) as the player's presses, drags and waits.
//   press <button>   clicks the active button of that name, e.g. "press ClickPlayAdventure"
//   slide <name> <v> moves the active slider of that name to v (0..1)
//   drag <x>         holds the joystick at x (-1 left .. 1 right); "release" lets it go
//   wait <seconds>   runs frames for that long
//   pause / resume   the app goes to the background and back
//   print            shows the scene, the open panels' texts and the profile
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Headless;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Build.RegisterScenes();
            SceneManager.LoadScene("MainMenu");
            Engine.Run(1f);
            string line;
            var input = args.Length > 0 ? new StringReader(string.Join(";", args)) : Console.In;
            while ((line = input.ReadLine()) != null)
                foreach (var command in line.Split('#')[0].Split(';').Select(c => c.Trim()).Where(c => c != ""))
                    Console.WriteLine(Run(command));
            Engine.ApplicationQuit();
            return Engine.errors.Count == 0 ? 0 : 1;
        }

        public static string Run(string command)
        {
            var words = command.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "press":
                    var button = Active<Button>(arg);
                    if (button == null) return "> no button " + arg;
                    button.onClick.Invoke();
                    Engine.Frame(1f / 30f);
                    return "> pressed " + arg;
                case "slide":
                    var parts = arg.Split(' ');
                    var slider = Active<Slider>(parts[0]);
                    if (slider == null) return "> no slider " + parts[0];
                    slider.value = Number(parts[1]);
                    return "> " + parts[0] + " = " + slider.value;
                case "drag":
                case "release":
                    var stick = UIPlayerMovement.instance;
                    if (stick == null || !stick.gameObject.activeInHierarchy) return "> no joystick";
                    var rect = (RectTransform)stick.transform;
                    float x = words[0] == "drag" ? Number(arg) * rect.sizeDelta.x / 2 : 0;
                    var ped = new PointerEventData { position = (Vector2)rect.position + new Vector2(x, 0) };
                    if (words[0] == "drag") stick.OnPointerDown(ped); else stick.OnPointerUp(ped);
                    return "> joystick " + stick.Horizontal();
                case "wait":
                    Engine.Run(Number(arg));
                    return "> waited " + arg + "s";
                case "pause":
                case "resume":
                    Engine.ApplicationPause(words[0] == "pause");
                    return "> " + words[0] + "d";
                case "print":
                    return Print();
                default:
                    return "> unknown command " + command;
            }
        }

        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static T Active<T>(string name) where T : Component =>
            Engine.LiveComponents().OfType<T>().LastOrDefault(c => c.name == name && (!(c is Behaviour b) || b.enabled));

        static string Print()
        {
            var lines = Engine.LiveComponents().OfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => "  " + t.name + ": " + t.text);
            string battle = PlayerController.instance != null && PlayerController.instance.gameObject.activeInHierarchy
                ? " player x " + PlayerController.instance.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ", enemies [" + string.Join(", ", GamePlayManager.instance.listCurEnemies.Select(e => e.name + " x " + e.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture))) + "], state " + GamePlayManager.instance.gameState
                : "";
            return "> scene " + Engine.activeScene + ": coin " + PlayerProfile.GetCoin() + ", gem " + PlayerProfile.GetGem() + ", stamina " + PlayerProfile.GetStamina()
                + battle + Environment.NewLine + string.Join(Environment.NewLine, lines);
        }
    }
}
