// The start: does the host's part for the plug-in (BepInEx, Unity and the game), and no more.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;

public static class Program
{
    /// <summary>
    /// Loads the plug-in as BepInEx does: the [BepInPlugin] class of its assembly is created, then
    /// Unity calls its OnEnable. SlugBase's characters come from the mod's slugbase folder.
    /// </summary>
    public static BepInPlugin Enable(string slugbaseFolder)
    {
        SlugBase.SlugBaseCharacter.LoadFolder(slugbaseFolder);
        var type = Assembly.Load("SlugTemplate").GetTypes().Single(t => t.GetCustomAttribute<BepInPlugin>() != null);
        type.GetMethod("OnEnable").Invoke(Activator.CreateInstance(type), null);
        return type.GetCustomAttribute<BepInPlugin>();
    }

    /// <summary>
    /// A player of the character in a room, with the food and, in each hand, a spear of the kind
    /// named ("spear", "electric" or "explosive"), or nothing ("empty").
    /// </summary>
    public static Player NewPlayer(string character, int food, params string[] hands)
    {
        var room = new Room();
        var player = new Player { SlugCatClass = character, FoodInStomach = food };
        room.AddObject(player);
        for (int i = 0; i < hands.Length; i++)
        {
            if (hands[i] == "empty")
                continue;
            var spear = new AbstractSpear(room.world, null, player.abstractCreature.pos, room.game.GetNewID(), hands[i] == "explosive", 0f);
            if (hands[i] == "electric")
            {
                spear.electric = true;
                spear.electricCharge = 3;
            }
            room.abstractRoom.AddEntity(spear);
            spear.RealizeInRoom();
            player.SlugcatGrab(spear.realizedObject, i);
        }
        return player;
    }

    /// <summary>
    /// One frame of the player with the buttons held: "pckp", "mp" and "up".
    /// </summary>
    public static void Frame(Player player, params string[] buttons)
        => player.Update(new Player.InputPackage { pckp = buttons.Contains("pckp"), mp = buttons.Contains("mp"), y = buttons.Contains("up") ? 1 : 0 });

    static string Hand(Player player, int i)
        => player.grasps[i]?.grabbed is Spear spear ? $"spear (hue {spear.abstractSpear.hue})" : "empty";

    static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: CHARACTER FOOD [HAND0 [HAND1]]  (a hand: spear, electric, explosive or empty)");
            Environment.Exit(2);
        }
        var plugin = Enable("mod/slugbase");
        Console.WriteLine($"loaded {plugin.Name} {plugin.Version}");
        new RainWorld().OnModsInit();
        var save = new SaveState();
        save.LoadGame("", new RainWorldGame { StoryCharacter = args[0] });
        Console.WriteLine($"save loaded, the mark: {save.deathPersistentSaveData.theMark}");

        var player = NewPlayer(args[0], int.Parse(args[1]), args.Skip(2).ToArray());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Frame(player, line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Console.WriteLine($"food {player.FoodInStomach}, mushroom {player.mushroomCounter}, regurgitate {player.swallowAndRegurgitateCounter}, stun {player.stun}, hands: {Hand(player, 0)}, {Hand(player, 1)}");
        }
    }
}
