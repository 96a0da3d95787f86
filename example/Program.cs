// The start: does the engine's part for the game's scripts. It loads the scenes, runs the
// stand-in's frame loop, turns the commands read from standard input into taps, drags, keys and
// button presses, and prints what the screen shows after each one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Reads script lines from standard input, drops '#' remarks and blank lines, echoes each one and
/// hands it to Run. Run turns the line into pointer, key, field or button input on Host and steps
/// frames with Host.Frame or Host.Run. After the first frame and after every command, Show prints
/// what the GameManager's screens, texts, shop and race hold, followed by only the sounds and error
/// log lines added since the previous print. Scenes.Start must come first, since Run and Show read
/// the objects and the Buttons table that Scenes fills. The loop ends on 'quit', at the end of
/// input, or once Host reports that the game asked to quit.
/// </summary>
public static class Program
{
    /// <summary>
    /// Counts of Host.Log and Host.Played entries already printed; Show reports only the entries
    /// past them, then moves the counts up to the current sizes.
    /// </summary>
    static int logged;
    static int played;

    public static void Main()
    {
        Scenes.Start();
        // One frame runs before the first print, so the freshly loaded scene's objects have had a
        // frame before their state is shown.
        Host.Frame();
        Show();
        string line;
        // QuitRequested is tested before reading, so a quit raised during the previous command's
        // frames ends the loop without consuming another line.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Everything after the first '#' is a remark: 'tap 100 200 # jump' runs as 'tap 100
            // 200', and a line holding only a remark is skipped.
            line = line.Split('#')[0].Trim();
            if (line.Length == 0)
                continue;
            Console.WriteLine("> " + line);
            if (line == "quit")
                break;
            string said = Run(line);
            if (said != null)
                Console.WriteLine(said);
            Show();
        }
        if (Host.QuitRequested)
            Console.WriteLine("The game quit.");
    }

    /// <summary>
    /// Invariant culture, so '0.5' parses the same under any system locale.
    /// </summary>
    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>Carries out one command; returns what went wrong with it, if anything.</summary>
    public static string Run(string line)
    {
        // The trimmed line is not empty, so words[0] exists; rest is everything after the command
        // word, keeping inner spaces for button names, key names and typed text.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                Host.Run(Number(words[1]));
                return null;
            case "tap":
                // A tap is one frame with the pointer down at the point, then one frame with it
                // released at the same point.
                Vector2 at = new Vector2(Number(words[1]), Number(words[2]));
                Host.SetPointer(at, true, true);
                Host.Frame();
                Host.SetPointer(at, false, false);
                Host.Frame();
                return null;
            case "drag":
                Drag(Number(words[1]), Number(words[2]));
                return null;
            case "press":
                return Press(rest);
            case "key":
                KeyCode key;
                // The name must match a KeyCode member, as in 'key Escape'; the key is set down
                // for a single frame.
                if (!Enum.TryParse(rest, out key))
                    return "No such key: " + rest;
                Host.SetKeyDown(key);
                Host.Frame();
                return null;
            case "type":
                // The field's text is replaced in one step rather than typed key by key, and a
                // frame then lets the game read it.
                if (Scenes.NameField == null || !Scenes.NameField.gameObject.activeInHierarchy)
                    return "The name field is not on screen.";
                Scenes.NameField.text = rest;
                Host.Frame();
                return null;
            case "slider":
                if (Scenes.Sensitivity == null || !Scenes.Sensitivity.gameObject.activeInHierarchy)
                    return "The sensitivity slider is not on screen.";
                // Clamp01 keeps the value in 0..1: 'slider 1.7' sets 1 and 'slider -2' sets 0.
                Scenes.Sensitivity.value = Mathf.Clamp01(Number(words[1]));
                Host.Frame();
                return null;
            case "background":
                // Going to the background is a pause message followed by one frame, then the
                // resume message followed by another.
                Host.SendApplicationPause(true);
                Host.Frame();
                Host.SendApplicationPause(false);
                Host.Frame();
                return null;
            default:
                return "Unknown command. Commands: wait SECONDS, tap X Y, drag DX SECONDS, press BUTTON, key Escape, type TEXT, slider VALUE, background, quit";
        }
    }

    /// <summary>Holds the pointer down in the middle of the screen and moves it sideways by dx pixels.</summary>
    static void Drag(float dx, float seconds)
    {
        // Screen.width and Screen.height are whole numbers, so the start is rounded down: on a
        // 1080 by 1920 screen it is (540, 640).
        Vector2 start = new Vector2(Screen.width / 2, Screen.height / 3);
        // About 60 steps a second: 0.5 seconds gives 30 steps of dx/30 each, and 0 seconds still
        // gives one step.
        int frames = Math.Max(1, (int)Math.Round(seconds * 60));
        // The first call sets both flags and the last clears both, as in a tap;
        // PlayerController.GetDrag takes its starting x on the press frame and measures movement
        // only while the button is held.
        Host.SetPointer(start, true, true);
        Host.Frame();
        for (int i = 1; i <= frames; i++)
        {
            // With rotSensitivity 150 and the slider at 0.5, dragging 400 pixels across a
            // 1080-wide screen asks for about 27.8 degrees of lean in total; a lean past 60 throws
            // the racer off.
            Host.SetPointer(start + new Vector2(dx * i / frames, 0), false, true);
            Host.Frame();
        }
        // The release happens at the drag's end point, so no extra movement is reported.
        Host.SetPointer(start + new Vector2(dx, 0), false, false);
        Host.Frame();
    }

    /// <summary>Presses a button on screen: the pointer goes down over it, and on release its handlers run.</summary>
    static string Press(string name)
    {
        // On the loading scene Buttons is still null, so the message says there are none yet.
        if (Scenes.Buttons == null || !Scenes.Buttons.ContainsKey(name))
            return "No such button: " + name + ". Buttons: " + (Scenes.Buttons == null ? "none yet" : string.Join(", ", Scenes.Buttons.Keys));
        (GameObject button, Action click) = Scenes.Buttons[name];
        // Buttons are children of their screens, so a button on a hidden screen fails this check.
        if (!button.activeInHierarchy)
            return "The " + name + " button is not on screen.";
        // The pointer-down frame comes first; then the handler is called directly, which in the
        // game scene's table also runs GameManager.ButtonClick, and a last frame lets the change
        // take effect.
        Host.Press(button);
        Host.Frame();
        click();
        Host.Frame();
        return null;
    }

    /// <summary>
    /// Null when the text is missing or sits under an inactive object, so Show leaves out the
    /// labels of hidden screens.
    /// </summary>
    static string Shown(TextMeshProUGUI text)
    {
        return text != null && text.gameObject.activeInHierarchy ? text.text : null;
    }

    /// <summary>Prints what the screen shows: screens, texts, the race, sounds and errors since the last print.</summary>
    public static void Show()
    {
        List<string> lines = new List<string>();
        // Without a GameManager the game scene is not loaded yet, so only the loading text is
        // printed.
        GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        if (gm == null)
        {
            LoadingText loading = UnityEngine.Object.FindObjectOfType<LoadingText>();
            lines.Add("screen: loading | " + (loading != null ? loading.GetComponent<TextMeshProUGUI>().text : ""));
        }
        else
        {
            PlayerController player = gm.player.GetComponent<PlayerController>();
            PathCreator path = UnityEngine.Object.FindObjectOfType<PathCreator>();
            // The select screen serves both shops, so its label depends on whether the environment
            // list is selecting.
            var screens = new (GameObject screen, string name)[] { (gm.startScreenObj, "start"), (gm.settingsScreenObj, "settings"), (gm.characterSellectScreen, gm.enviromentSelect.isSelecting ? "environment shop" : "character shop"), (gm.unlockWindow, "unlock window"), (gm.gameStartScreen, "race"), (gm.pauseScreen, "pause"), (gm.ResultScreen, "result"), (gm.gameOverScreen, "game over"), (gm.fadeScreen, "fade") };
            // Only active screens are listed, in this fixed order; with none active the line reads
            // 'screens: none'.
            lines.Add("screens: " + string.Join(", ", screens.Where(s => s.screen.activeInHierarchy).Select(s => s.name).DefaultIfEmpty("none")));
            // Sensitivity is printed with up to two decimals, so 0.5 shows as 0.5 and 0.333 as
            // 0.33; the character is the name of the player's first child, its model.
            List<string> texts = new List<string> { "credits " + gm.gameCredit, "sound " + (gm.isSoundOn ? "on" : "off"), "sensitivity " + Scenes.Sensitivity.value.ToString("0.##", CultureInfo.InvariantCulture), "name " + player.playerName, "environment " + path.enviroment, "character " + gm.player.transform.GetChild(0).name };
            void Add(string label, TextMeshProUGUI text)
            {
                string shown = Shown(text);
                if (shown != null)
                    texts.Add(label + " '" + shown + "'");
            }
            Add("coins", gm.colectedCoinsText);
            Add("kills", gm.killedPlayersTxt);
            // The select button also shows the name of its current sprite, one of the green and
            // grey assets Scenes gives GameManager.
            if (Shown(gm.selectButtonText) != null)
                texts.Add("select button '" + gm.selectButtonText.text + "' (" + gm.buyButton.sprite.name + ")");
            Add("name label", gm.playerName);
            Add("price", gm.WindowCoinCost);
            Add("reward", gm.collectText);
            Add("knock-outs", gm.killedPlayerResultText);
            lines.Add(string.Join(" | ", texts));
            if (gm.characterSelect.isSelecting || gm.enviromentSelect.isSelecting)
            {
                CharacterSellect shop = gm.characterSelect.isSelecting ? gm.characterSelect : gm.enviromentSelect;
                // The index is shown counting from one: selectedCharacter 0 of nine characters
                // reads '1 of 9'.
                lines.Add("shop: showing " + shop.charactersObjs[shop.selectedCharacter].name + " (" + (shop.selectedCharacter + 1) + " of " + shop.charactersObjs.Length + ")");
            }
            if (gm.gameHasStarted || gm.startAnimation)
            {
                GameObject[] rivals = GameObject.FindGameObjectsWithTag("Enemy");
                Crown crown = UnityEngine.Object.FindObjectOfType<Crown>();
                // The wearer is the crown's grandparent; a crown without a parent, or no crown at
                // all, gives 'nobody'.
                Transform wearer = crown != null && crown.transform.parent != null ? crown.transform.parent.parent : null;
                // The player is counted among the Enemy-tagged rivals, so four rivals give 'of 5';
                // progress is rounded, so 0.994 shows as 99%.
                lines.Add("race: " + (gm.gameHasStarted ? "on" : "starting") + " | progress " + Mathf.RoundToInt(player.playerProgress * 100) + "% | position " + player.position + " of " + (rivals.Length + 1) + " | " + (player.isFlying ? "flying" : player.isAtTheEnd ? "finished" : "riding") + " | lean " + Mathf.RoundToInt(player.zRot) + " | crown on " + (wearer != null ? wearer.name : "nobody") + " | rivals riding " + rivals.Count(r => !r.GetComponent<EnemyController>().isFlying) + " of " + rivals.Length + " (" + string.Join(", ", rivals.Select(r => r.GetComponent<EnemyController>().enemyName)) + ")");
            }
        }
        // Each sound and error is printed once: only entries past the saved counts appear, and a
        // log line is kept only when it starts with 'Error'.
        if (Host.Played.Count > played)
            lines.Add("sounds: " + string.Join(", ", Host.Played.Skip(played)));
        played = Host.Played.Count;
        foreach (string error in Host.Log.Skip(logged).Where(l => l.StartsWith("Error")))
            lines.Add(error);
        logged = Host.Log.Count;
        foreach (string l in lines)
            Console.WriteLine("  " + l);
    }
}
