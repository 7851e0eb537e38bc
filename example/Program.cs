// The engine's part: opens the menu scene that SceneBuilder builds, then reads the player's
// commands, one a line, until the input ends or the game quits. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Order matters here: the prefs path is set before any scene loads, and Register must run before
/// LoadScene, because LoadScene looks scenes up by their place in the registered list, so index 0
/// is HomeStart.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The value after --prefs names the prefs file. Without the flag, playerprefs.txt is used.
        int prefs = Array.IndexOf(args, "--prefs");
        PlayerPrefs.FilePath = prefs >= 0 ? args[prefs + 1] : "playerprefs.txt";
        SceneBuilder.Register();
        Engine.LoadScene(0);
        string line;
        // The loop ends once Application.Quit has set HasQuit or standard input is exhausted, when
        // ReadLine gives null.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            // The line splits into at most two trimmed parts, the command and the rest: "wait  1.5
            // " gives ["wait", "1.5"]. A blank line gives an empty array and is skipped.
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            try
            {
                if (words.Length > 0)
                {
                    Run(words[0], words.Length > 1 ? words[1] : null);
                }
            }
            catch (Exception error)
            {
                // A failing command only prints its message, and the loop reads on, so one bad
                // line does not end the session.
                Console.WriteLine("error: " + error.Message);
            }
        }
    }

    private static void Run(string command, string argument)
    {
        switch (command)
        {
            case "key":
                // The name is parsed into a KeyCode ("Space" gives KeyCode.Space), and one frame
                // runs with that key down.
                Engine.Frame(Enum.Parse<KeyCode>(argument));
                break;
            case "press":
                RCCMobileButtons buttons = UnityEngine.Object.FindObjectOfType<RCCMobileButtons>()
                    ?? throw new InvalidOperationException("the mobile buttons are not on screen");
                // The argument picks the field by name, so "gas" reads gasButton. This command
                // only sets pressing, so the button stays held.
                GameObject button = (GameObject)typeof(RCCMobileButtons).GetField(argument + "Button").GetValue(buttons);
                button.GetComponent<RCCUIController>().pressing = true;
                break;
            case "speed":
                VehicleManager vehicles = UnityEngine.Object.FindObjectOfType<VehicleManager>();
                // The speed is set on the controller at the current vehicle's index. The invariant
                // culture means "12.5" always reads with a dot.
                vehicles.VehicleRef[vehicles.m_currentVehicleIdx].speed = float.Parse(argument, CultureInfo.InvariantCulture);
                break;
            case "wait":
                // Runs frames of Engine.FrameStep, so "wait 1" runs about 50 frames of 0.02
                // seconds.
                Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.WriteLine("scene " + SceneManager.GetActiveScene().name + ", timeScale " + Time.timeScale);
                // A null parent starts the walk at the scene's root objects.
                Show(null, "");
                break;
            default:
                // A public method of MissionManager, called as the scene's button or trigger would.
                MethodInfo method = typeof(MissionManager).GetMethods().FirstOrDefault(found => found.Name == command
                    && found.DeclaringType == typeof(MissionManager) && found.GetParameters().Length == (argument == null ? 0 : 1))
                    ?? throw new ArgumentException("unknown command: " + command);
                // A one-word argument is converted to the method's parameter type, so "2" becomes
                // the int 2. With no argument, the method is parameterless and gets no values.
                object[] values = argument == null ? null
                    : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                // DoNotWrapExceptions lets the catch in Main print the method's own error, not a
                // TargetInvocationException around it.
                method.Invoke(MissionManager.instance, BindingFlags.DoNotWrapExceptions, null, values, null);
                break;
        }
    }

    // What the screen would show: every active UI object, under the objects that hold it.
    private static void Show(Transform parent, string indent)
    {
        // Each call scans every scene object for the children of one parent. An inactive object is
        // skipped together with everything under it.
        foreach (GameObject shown in Engine.SceneObjects.Where(found => found.transform.parent == parent && found.activeSelf).ToList())
        {
            Text text = shown.GetComponent<Text>();
            Button button = shown.GetComponent<Button>();
            Slider slider = shown.GetComponent<Slider>();
            // Objects without a Text, Button, Slider or Image are not printed, but their children
            // still are, one indent deeper. For example, the Controls object is not printed, while
            // its gas, brake and other buttons are.
            if (text != null || button != null || slider != null || shown.GetComponent<Image>() != null)
            {
                // Example line: Next [button]. A button shows ", off" when it is not interactable
                // or is disabled, and the scale is shown only when x differs from 1.
                Console.WriteLine(indent + shown.name
                    + (text != null ? " \"" + text.text + "\"" : "")
                    + (button != null ? (button.interactable && button.enabled ? " [button]" : " [button, off]") : "")
                    + (slider != null ? " value " + slider.value.ToString(CultureInfo.InvariantCulture) : "")
                    + (shown.transform.localScale.x != 1f ? " scale " + shown.transform.localScale.x.ToString(CultureInfo.InvariantCulture) : ""));
            }
            Show(shown.transform, indent + "  ");
        }
    }
}
