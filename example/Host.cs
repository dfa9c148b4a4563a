/*
 * Stands in for the Unity player loop and input system so the game can be driven by typed
 * commands. The constructor resets the engine, points saves at dataPath, installs Build as the
 * scene builder and loads the main menu; each later scene build empties the name registries and
 * lets MainMenuScene or DungeonScene refill them through Panel, Button, Slider and Slot. Run
 * parses one command, feeds input or runs frames, and returns Screen's text. Click, Slide, Drag
 * and Hover find their target by registered name and refuse it unless it is active in the
 * hierarchy, and game code runs through Dispatch, so its exceptions are printed without ending the
 * session.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that Unity would: loads the scenes, runs frames, turns typed commands into
/// key presses, clicks, slides, drags and hovers, and tells what the screen would show.
/// </summary>
public class Host
{
    /// <summary>
    /// Appended to every error reply so the user sees the valid forms.
    /// </summary>
    public const string Usage = "commands: press KEY | hold KEY N | wait N | click BUTTON [ARG] | slide Master|Music|Sfx VALUE | drag SLOT SLOT | hover SLOT | look";

    public readonly Assets assets;
    /// <summary>
    /// Panels may repeat; in the dictionaries below, a second registration under one name replaces
    /// the first.
    /// </summary>
    private readonly List<GameObject> panels = new List<GameObject>();
    private readonly Dictionary<string, (GameObject shown, Action<string> click)> buttons = new Dictionary<string, (GameObject, Action<string>)>();
    private readonly Dictionary<string, (Slider slider, Action changed)> sliders = new Dictionary<string, (Slider, Action)>();
    private readonly Dictionary<string, InventorySlot> slots = new Dictionary<string, InventorySlot>();

    /// <summary>
    /// Set from Application.quitting; once true, Frames runs no more frames.
    /// </summary>
    public bool Quit { get; private set; }

    /// <summary>Starts afresh with the save under dataPath and shows the main menu.</summary>
    public Host(string dataPath)
    {
        // Reset comes first so a new Host starts from an empty engine; SceneBuilder is set before
        // the first LoadScene so the main menu is built by Build.
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Application.quitting += () => Quit = true;
        assets = new Assets();
        Engine.SceneBuilder = Build;
        SceneManager.LoadScene(Loader.Scene.MainMenuScene.ToString());
        // Frames adds a second frame when the scene changes, so the menu has run its Start
        // messages before the first command.
        Frames(1);
    }

    private void Build(string scene)
    {
        // The previous scene's objects are gone, so every name registered for them is dropped
        // before the new scene registers its own.
        panels.Clear();
        buttons.Clear();
        sliders.Clear();
        slots.Clear();
        // Any scene name other than the main menu builds the dungeon.
        if (scene == Loader.Scene.MainMenuScene.ToString())
        {
            MainMenuScene.Build(this);
        }
        else
        {
            DungeonScene.Build(this);
        }
    }

    public static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // worldPositionStays false keeps the child's local transform at its defaults, so it sits
        // at its parent's position.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>A part of the screen that the screen lists while it is shown.</summary>
    public GameObject Panel(string name, GameObject parent, bool active)
    {
        // A null parent makes a root object.
        GameObject panel = parent == null ? new GameObject(name) : Child(name, parent);
        panel.SetActive(active);
        panels.Add(panel);
        return panel;
    }

    /// <summary>A button that can be clicked while it is shown; its OnClick gets the click's argument.</summary>
    public void Button(string name, GameObject parent, Action<string> click) => buttons[name] = (Child(name, parent), click);

    public Slider Slider(string name, GameObject parent, Action changed)
    {
        Slider slider = Child(name, parent).AddComponent<Slider>();
        // The callback is kept to be run after Slide sets the value, as a UI change event would.
        sliders[name] = (slider, changed);
        return slider;
    }

    public InventorySlot Slot(string name, GameObject parent, Item.ItemType type)
    {
        GameObject slotObject = Child(name, parent);
        slotObject.AddComponent<Image>();
        InventorySlot slot = slotObject.AddComponent<InventorySlot>();
        slot.itemType = type;
        slots[name] = slot;
        return slot;
    }

    public void Frames(int count)
    {
        // A scene change costs one extra frame that the count does not include: wait 3 with a load
        // in the second frame runs four frames.
        for (int i = 0; i < count && !Quit; i++)
        {
            string scene = SceneManager.GetActiveScene().name;
            Engine.Frame();
            if (SceneManager.GetActiveScene().name != scene)
            {
                // A loaded scene shows once its first frame has run its Start messages.
                Engine.Frame();
            }
        }
    }

    /// <summary>Runs one typed command and returns the screen after it.</summary>
    public string Run(string line)
    {
        // Empty entries are dropped, so extra spaces between words are harmless; a blank line
        // returns the screen without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Screen(false);
        }
        try
        {
            switch (words[0])
            {
                case "press":
                    // press is hold for one frame.
                    Input.Hold(Key(words[1]), 1);
                    Frames(1);
                    break;
                case "hold":
                    // The key is held for N frames and exactly N frames are run.
                    Input.Hold(Key(words[1]), int.Parse(words[2]));
                    Frames(int.Parse(words[2]));
                    break;
                case "wait":
                    Frames(int.Parse(words[1]));
                    break;
                case "click":
                    // The rest of the line is joined back so button names with spaces, such as
                    // "Weapon 2", arrive whole.
                    Click(string.Join(' ', words.Skip(1)));
                    Frames(1);
                    break;
                case "slide":
                    // Invariant culture so 0.5 parses with a dot on any machine.
                    Slide(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                    Frames(1);
                    break;
                case "drag":
                    Drag(words[1], words[2]);
                    Frames(1);
                    break;
                case "hover":
                    // hover and look run no frame, so time does not move.
                    return Hover(words[1]);
                case "look":
                    return Screen(true);
                default:
                    return "unknown command: " + words[0] + "\n" + Usage + "\n";
            }
        }
        catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
        {
            return e.Message + "\n" + Usage + "\n";
        }
        return Screen(false);
    }

    private static KeyCode Key(string name) =>
        Enum.TryParse(name, out KeyCode key) ? key : throw new InvalidOperationException("no key " + name);

    private void Click(string text)
    {
        string name = text;
        string argument = null;
        // The whole text is tried as a name first, so "Weapon 2" is a button with no argument,
        // while "Take x" becomes button Take with argument x.
        if (!buttons.ContainsKey(name) && text.Contains(' '))
        {
            name = text.Substring(0, text.LastIndexOf(' '));
            argument = text.Substring(text.LastIndexOf(' ') + 1);
        }
        // A registered button that is not active in the hierarchy counts as absent.
        if (!buttons.TryGetValue(name, out var button) || !button.shown.activeInHierarchy)
        {
            throw new InvalidOperationException("no button " + text + " on screen");
        }
        Dispatch(() => button.click(argument));
    }

    private void Slide(string name, float value)
    {
        if (!sliders.TryGetValue(name, out var slider) || !slider.slider.gameObject.activeInHierarchy)
        {
            throw new InvalidOperationException("no slider " + name + " on screen");
        }
        // The value is written first, then the change callback runs, as the UI would.
        slider.slider.value = value;
        Dispatch(slider.changed);
    }

    /// <summary>As the EventSystem would: begin drag, drag, drop on the target slot, end drag.</summary>
    private void Drag(string from, string to)
    {
        InventoryItem item = ItemIn(ShownSlot(from));
        InventorySlot target = ShownSlot(to);
        // The pointer sits on the target slot, and pointerOver is set for the drag's length so
        // code that asks what is under the pointer sees the target; it is cleared afterwards.
        PointerEventData pointer = new PointerEventData(EventSystem.current) { pointerDrag = item.gameObject, position = target.transform.position };
        EventSystem.current.pointerOver = target.gameObject;
        Dispatch(() =>
        {
            item.OnBeginDrag(pointer);
            item.OnDrag(pointer);
            // The drop goes straight to the target's IDropHandler, whatever the pointer position.
            target.GetComponent<IDropHandler>().OnDrop(pointer);
            item.OnEndDrag(pointer);
        });
        EventSystem.current.pointerOver = null;
    }

    /// <summary>Pointer enter, the screen while the pointer rests on the item, then pointer exit.</summary>
    private string Hover(string name)
    {
        InventoryItem item = ItemIn(ShownSlot(name));
        PointerEventData pointer = new PointerEventData(EventSystem.current) { position = item.transform.position };
        Dispatch(() => item.OnPointerEnter(pointer));
        // Taken between enter and exit, so a tooltip opened by the enter shows in the returned
        // text.
        string screen = Screen(false);
        Dispatch(() => item.OnPointerExit(pointer));
        return screen;
    }

    private InventorySlot ShownSlot(string name)
    {
        if (!slots.TryGetValue(name, out InventorySlot slot) || !slot.gameObject.activeInHierarchy)
        {
            throw new InvalidOperationException("no slot " + name + " on screen");
        }
        return slot;
    }

    private static InventoryItem ItemIn(InventorySlot slot)
    {
        // The first child of a filled slot is taken to carry the InventoryItem.
        if (slot.transform.childCount == 0)
        {
            throw new InvalidOperationException(slot.name + " is empty");
        }
        return slot.transform.GetChild(0).GetComponent<InventoryItem>();
    }

    /// <summary>The game's own code runs here as it would from an input event: a fault is printed.</summary>
    private static void Dispatch(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            // The full exception goes to standard error; the command then goes on and its frame
            // still runs.
            Console.Error.WriteLine("Exception: " + e);
        }
    }

    /// <summary>What the screen shows; with map, the whole dungeon as well.</summary>
    public string Screen(bool map)
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine("scene: " + SceneManager.GetActiveScene().name + (Time.timeScale == 0 ? " (time stopped)" : ""));
        text.AppendLine("panels: " + string.Join(", ", panels.Where(panel => panel.activeInHierarchy).Select(panel => panel.name)));
        text.AppendLine("buttons: " + string.Join(", ", buttons.Where(button => button.Value.shown.activeInHierarchy).Select(button => button.Key)));
        // Slider, mixer and fullscreen lines appear only when the current scene registered a
        // slider; a mixer name GetFloat does not know prints 0.
        if (sliders.Count > 0)
        {
            text.AppendLine("sliders: " + string.Join(", ", sliders.Select(slider => slider.Key + " " + Number(slider.Value.slider.value))));
            text.AppendLine("mixer: " + string.Join(", ", new[] { "ExpMaster", "ExpMusic", "ExpSFX" }.Select(name => name + " " + Number(assets.mixer.GetFloat(name, out float value) ? value : 0))));
            text.AppendLine("fullscreen: " + (UnityEngine.Screen.fullScreen ? "on" : "off"));
        }
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            PlayerLines(text, player);
        }
        GameObject audio = GameObject.FindGameObjectWithTag("Audio");
        if (audio != null)
        {
            AudioManager audioManager = audio.GetComponent<AudioManager>();
            // The last effect is the newest clip the SFX source has played, or blank if none.
            AudioClip lastEffect = ((AudioSource)audioManager.Get("sfxSource")).playedClips.LastOrDefault();
            text.AppendLine($"sound: music {((AudioSource)audioManager.Get("musicSource")).clip?.name}, last effect {lastEffect?.name}");
        }
        GameObject transition = GameObject.Find("Transition");
        // The line appears only while the Start trigger is set.
        if (transition != null && transition.GetComponent<Animator>().IsTriggerSet("Start"))
        {
            text.AppendLine("transition: Start");
        }
        // The dungeon listing is given only for look and only while a RoomGenerator exists.
        if (map && RoomGenerator.Instance != null)
        {
            text.AppendLine($"dungeon: level {RoomGenerator.Instance.GetCurrentLevel()}, scale {Number(RoomGenerator.Instance.GetScale())}");
            foreach (RoomData room in RoomGenerator.Instance.rooms)
            {
                text.AppendLine($"  room {room.index} {room.roomType} at ({room.lin}, {room.col}) dist {room.spawnDist} doors {string.Join(",", room.connections)}{(room.isCleared ? " cleared" : "")}");
            }
        }
        return text.ToString();
    }

    private void PlayerLines(StringBuilder text, GameObject player)
    {
        DefensiveStats health = player.GetComponent<DefensiveStats>();
        PlayerManaStats mana = player.GetComponent<PlayerManaStats>();
        Weapon weapon = player.GetComponentInChildren<Weapon>();
        // Facing is the attack point's offset from the player, scaled to length 1; Unity's
        // normalized gives zero if the two coincide.
        Vector2 facing = ((Vector2)(GameObject.Find("AttackPoint").transform.position - player.transform.position)).normalized;
        text.AppendLine($"player: at {player.transform.position} facing {facing}{(player.GetComponent<MovementScript>().IsDoging() ? " dodging" : "")}"
            + $" | hp {Number(health.GetHealth())}/{Number(health.GetMaxHealth())} def {Number(health.GetDef())} | mana {Number(mana.GetMana())}/{Number(mana.GetMaxMana())}"
            + $" | level {XPManager.Instance.GetCurrentLevel()} xp {Number(XPManager.Instance.GetCurrentXp())} | coins {XPManager.Instance.GetCoins()}");
        // GameObject.Find returns only active objects, so these checks mean the panel is on
        // screen.
        if (GameObject.Find("HUD") != null)
        {
            string Fill(string bar) => Number(GameObject.Find(bar).GetComponent<Image>().fillAmount);
            List<string> hud = new List<string> { $"health {Fill("HealthBar")}, mana {Fill("ManaBar")}, xp {Fill("XPBar")}" };
            if (GameObject.Find("PlayerStats") != null)
            {
                hud.Add(string.Join(", ", GameObject.Find("PlayerStats").GetComponentsInChildren<GetStats>().Select(stat => stat.name + " " + stat.GetComponent<TextMeshProUGUI>().text)));
            }
            hud.Add(GameObject.Find("Coins").GetComponent<TextMeshProUGUI>().text);
            text.AppendLine("hud: " + string.Join(" | ", hud));
        }
        if (GameObject.Find("LevelUp") != null)
        {
            text.AppendLine($"offer: {GameObject.Find("AbilityName").GetComponent<TextMeshProUGUI>().text}: {GameObject.Find("Description").GetComponent<TextMeshProUGUI>().text}");
        }
        if (weapon.weaponItem != null)
        {
            text.AppendLine($"weapon: {weapon.weaponItem.name}, {Number((float)weapon.Get("attackDamage"))} atk, {Number((float)weapon.Get("attackRange"))} range");
        }
        // A room collider under the player's position names the room; its index is checked against
        // the room list before use.
        foreach (Collider2D collider in Physics2D.OverlapPointAll(player.transform.position))
        {
            RoomScript roomScript = collider.GetComponent<RoomScript>();
            if (roomScript != null && roomScript.GetRoomIndex() < RoomGenerator.Instance.rooms.Count)
            {
                RoomData room = RoomGenerator.Instance.rooms[roomScript.GetRoomIndex()];
                // The walls tilemap holds only the tiles that shut doors, so any tile in the room's area is one.
                Tilemap walls = GameObject.Find("Walls").GetComponent<Tilemap>();
                Vector3Int size = RoomGenerator.Instance.GetRoomArea().size;
                // Each cell index is split into x = cell % width and y = cell / width from the
                // room's origin (lin*constLin, col*constCol); with width 16, cell 35 is (3, 2).
                bool shut = Enumerable.Range(0, size.x * size.y).Any(cell => walls.HasTile(new Vector3Int(room.lin * RoomGenerator.Instance.GetConstLin() + cell % size.x, room.col * RoomGenerator.Instance.GetConstCol() + cell / size.x)));
                text.AppendLine($"room: {room.index} {room.roomType}{(room.isCleared ? " cleared" : "")}{(room.minimapRoom.gameObject.activeSelf ? ", on the minimap" : "")}, doors {(shut ? "shut" : "open")}");
            }
        }
        List<string> near = new List<string>();
        // Only active scene objects within 12 units are listed, with "(Clone)" removed from their
        // names.
        foreach (GameObject thing in Engine.SceneObjects.Where(thing => thing.activeInHierarchy && Vector2.Distance(thing.transform.position, player.transform.position) < 12))
        {
            string at = " at " + thing.transform.position;
            if (thing.GetComponent<EnemyScript>() != null)
            {
                near.Add(thing.name.Replace("(Clone)", "") + " hp " + Number(thing.GetComponent<DefensiveStats>().GetHealth()) + at);
            }
            else if (thing.GetComponent<WorldItem>() != null)
            {
                near.Add("item " + (thing.GetComponent<WorldItem>().Get("item") as Item)?.name + at);
            }
            else if (thing.GetComponent<ShopKeeper>() != null || thing.GetComponent<Portal>() != null)
            {
                near.Add(thing.name.Replace("(Clone)", "") + at);
            }
        }
        if (near.Count > 0)
        {
            text.AppendLine("near: " + string.Join("; ", near));
        }
        if (InventoryManager.Instance != null && ((GameObject)InventoryManager.Instance.Get("tooltip")).activeInHierarchy)
        {
            text.AppendLine("tooltip: " + ((TextMeshProUGUI)InventoryManager.Instance.Get("tooltipText")).text?.Replace("\n", ", "));
        }
        // A slot counts as filled when it has a child, and is listed with that child's item name.
        IEnumerable<string> filled = slots.Where(slot => slot.Value.transform.childCount > 0)
            .Select(slot => slot.Key + " " + slot.Value.transform.GetChild(0).GetComponent<InventoryItem>().item.name);
        text.AppendLine("slots: " + string.Join(", ", filled));
        // shop0 stands for the whole shop; the price shows only while the shop is open.
        if (slots["shop0"].gameObject.activeInHierarchy)
        {
            text.AppendLine("price: " + InventoryManager.Instance.GetCoinCost());
        }
    }

    /// <summary>
    /// At most two decimals, trailing zeros dropped: 0.5 prints "0.5", 100 prints "100", 1.234
    /// prints "1.23".
    /// </summary>
    private static string Number(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);
}
