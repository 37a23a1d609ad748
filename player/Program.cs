/*
 * Drives the game from a text script: Main builds the scenes through Start, then passes each line
 * of standard input to Run until the quit command, the end of input or a quit requested by the
 * game. Each input command sets touch, key or message state and then advances the game with
 * Host.Step, so its effect lands in that step; wait runs many steps. Screen reads the live objects
 * back out: the board from Table.nodes, the name of the UIStack's top, then a depth-first walk
 * from every root object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part: registers the two scenes, loads "Title", and runs frames for the commands read
/// from standard input (see README). `show` prints the screen as text.
/// </summary>
public static class Program
{
    public static int Main()
    {
        // Start returns after one step has run, so the Title scene is already awake before the
        // first command is read.
        Start();
        string line;
        // The quit check comes first, so a quit raised during the previous command stops the
        // reading; a null line means standard input has ended.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Run(line))
            {
                break;
            }
        }
        // Only a quit requested by the game prints this; the quit command and the end of input
        // finish without a message.
        if (Host.QuitRequested)
        {
            Console.WriteLine("Application quit");
        }
        return 0;
    }

    public static void Start()
    {
        Scenes.Register();
        Host.Load("Title");
        Host.Step();
    }

    /// <summary>Does one command; false for quit.</summary>
    public static bool Run(string line)
    {
        string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with # are skipped, so scripts can hold
        // comments.
        if (w.Length == 0 || w[0].StartsWith("#"))
        {
            return true;
        }
        try
        {
            switch (w[0])
            {
                case "wait":
                    // Seconds become whole steps: the time divided by Host.FRAME_TIME, rounded by
                    // Math.Round, which sends exact halves to the even number; zero or negative
                    // times run no step, and a quit ends the loop early.
                    for (int i = (int)Math.Round(Number(w[1]) / Host.FRAME_TIME); i > 0 && !Host.QuitRequested; i--) Host.Step();
                    break;
                case "tap":
                    Touch(Number(w[1]), Number(w[2]), TouchPhase.Began);
                    break;
                case "swipe":
                    // A swipe takes three steps: a press at the first point, a move to the second,
                    // then a release at the second.
                    Touch(Number(w[1]), Number(w[2]), TouchPhase.Began);
                    Touch(Number(w[3]), Number(w[4]), TouchPhase.Moved);
                    Touch(Number(w[3]), Number(w[4]), TouchPhase.Ended);
                    break;
                case "key":
                    // Enum.Parse needs the exact KeyCode member name; an unknown name throws
                    // ArgumentException and is reported as a bad command.
                    Host.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                    Host.Step();
                    break;
                case "press":
                    // The fourth word is optional; without it, the method is sent with no
                    // argument.
                    Press(w[1], w[2], w.Length > 3 ? w[3] : null);
                    Host.Step();
                    break;
                case "show":
                    Console.Write(Screen());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // This message covers missing words (IndexOutOfRangeException), unreadable numbers
            // (FormatException) and unknown key names (ArgumentException); any other exception
            // still propagates out of Run.
            Console.WriteLine("bad command: " + line);
        }
        return true;
    }

    static float Number(string word)
    {
        // Invariant culture keeps the decimal point a period on every machine, so 0.5 reads the
        // same whatever the locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static void Touch(float x, float y, TouchPhase phase)
    {
        // The touch is set before the step, so that step sees it in the given phase.
        Host.SetTouch(new Vector2(x, y), phase);
        Host.Step();
    }

    /// <summary>A UI button: the method sent to the active object of that name.</summary>
    static void Press(string objectName, string method, string arg)
    {
        // Only the first active object with that name, in Host.Objects order, receives the
        // message.
        foreach (GameObject go in Host.Objects)
        {
            if (go.name == objectName && go.activeInHierarchy)
            {
                bool flag;
                int number;
                // The argument's type is tried in order: bool, then int, then string, so "true"
                // arrives as a bool, "3" as an int and "Easy" as a string.
                if (arg == null) go.SendMessage(method);
                else if (bool.TryParse(arg, out flag)) go.SendMessage(method, flag);
                else if (int.TryParse(arg, out number)) go.SendMessage(method, number);
                else go.SendMessage(method, arg);
                return;
            }
        }
        Console.WriteLine("no active object " + objectName);
    }

    /// <summary>The board, the title's top screen, and every visible panel, text, button, sprite and tune.</summary>
    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        // The header shows the scene name and the game time to two decimals, such as "== Game at
        // 12.50s, paused"; each suffix appears only while time scale is zero or the audio listener
        // is paused.
        s.AppendFormat(CultureInfo.InvariantCulture, "== {0} at {1:F2}s{2}{3}\n", Host.SceneName, Time.time,
            Time.timeScale == 0 ? ", paused" : "", AudioListener.pause ? ", sound off" : "");
        Table table = UnityEngine.Object.FindObjectOfType(typeof(Table)) as Table;
        if (table != null)
        {
            // Rows print from the top one down, so row 0 is the last line, just above the column
            // legend.
            for (int row = Table.TABLE_ROW - 1; row >= 0; row--)
            {
                s.Append("row " + row + " |");
                for (int column = 0; column < Table.TABLE_COLUMN; column++) s.Append(Cell(table.nodes[row, column].block).PadLeft(5));
                s.Append('\n');
            }
            // The legend is fixed text for six columns, and its tap hint matches the block
            // colliders built in Scenes: 20 wide centred on X and 20 tall above Y, so adding 10 to
            // Y aims at the middle of a cell.
            s.Append("column |    0    1    2    3    4    5   (tap X = column*20, Y = row*20+10)\n");
        }
        UIStack stack = UnityEngine.Object.FindObjectOfType(typeof(UIStack)) as UIStack;
        // Top is null when there is no UIStack or the stack is empty; Describe then skips every
        // object that carries a UIMover.
        GameObject top = stack != null && stack.Count > 0 ? stack.Top() : null;
        if (top != null)
        {
            s.Append("screen: " + top.name + "\n");
        }
        foreach (GameObject go in Host.Objects)
        {
            // Only root objects start a walk; Describe recurses into children itself, so starting
            // from every object would print children twice.
            if (go.transform.parent == null) Describe(go, top, s);
        }
        return s.ToString();
    }

    static string Cell(Block block)
    {
        if (block == null) return ".";
        string code = Initials(block.kind);
        Gem gem = block as Gem;
        // An empty node prints a dot; a gem appends # when its level is above zero and *
        // otherwise, so a level-0 gem of kind None prints N*.
        return gem == null ? code : code + (gem.levelOfGem > 0 ? "#" : "*");
    }

    /// <summary>A kind as the board prints it, by its capitals: StupidApple is SA.</summary>
    public static string Initials(Block.KIND kind)
    {
        // Only the capital letters survive: TornadoPineapple gives TP, Grape gives G and None
        // gives N.
        return new string(kind.ToString().Where(char.IsUpper).ToArray());
    }

    /// <summary>A title screen is described only while it is the stack's top.</summary>
    static void Describe(GameObject go, GameObject top, StringBuilder s)
    {
        // An inactive object, or any page other than the top one, is dropped with its whole
        // subtree, because the return comes before the children are visited.
        if (!go.activeInHierarchy || (go.GetComponent<UIMover>() != null && go != top)) return;
        if (go.tag == "Panel") s.Append("panel: " + go.name + "\n");
        // Each component matches at most one branch of the else-if chain, so it yields one line at
        // most; hidden ones yield none.
        foreach (Component c in go.GetComponents<Component>())
        {
            // Sprites on objects that carry an EffectBase are left out; a sprite on an object with
            // a PackedSpriteFade prints as background. The flicker position rounds to the nearest
            // 20-unit cell, so x 41 gives floor(2.05 + 0.5) = 2; music is listed only while its
            // AudioSource plays.
            if (c is SpriteText && !((SpriteText)c).IsHidden()) s.Append("text " + go.name + ": " + ((SpriteText)c).Text + "\n");
            else if (c is UIListItem && !((UIListItem)c).IsHidden()) s.Append("item " + go.name + ": " + ((UIListItem)c).Text + "\n");
            else if (c is UIProgressBar && !((UIProgressBar)c).IsHidden())
                s.AppendFormat(CultureInfo.InvariantCulture, "gauge {0}: {1:F2} {2}\n", go.name, ((UIProgressBar)c).Value, ((UIProgressBar)c).Text);
            else if (c is UIButton && !((UIButton)c).IsHidden())
                s.Append("button " + go.name + (((UIButton)c).controlIsEnabled ? "" : " (disabled)") + "\n");
            else if (c is PackedSprite && !((PackedSprite)c).IsHidden() && go.GetComponent<EffectBase>() == null)
                s.Append((go.GetComponent<PackedSpriteFade>() != null ? "background " : "sprite ") + go.name + (((PackedSprite)c).Anim == null ? "" : ": " + ((PackedSprite)c).Anim) + "\n");
            else if (c is EffectSelected)
                s.Append("flicker at column " + Mathf.FloorToInt(go.transform.position.x / 20 + 0.5f) + " row " + Mathf.FloorToInt(go.transform.position.y / 20 + 0.5f) + "\n");
            else if (c is EffectFadeAudio && go.GetComponent<AudioSource>().isPlaying) s.Append("music " + go.name + "\n");
        }
        // Children are walked in transform order, depth first, after their parent's own lines.
        foreach (Transform child in go.transform) Describe(child.gameObject, top, s);
    }
}
