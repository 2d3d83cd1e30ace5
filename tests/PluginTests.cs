using System;
using System.IO;
using Xunit;

// One class, so that the tests run one after another: the plug-in's hooks are static events.
public class PluginTests
{
    static PluginTests() => Program.Enable(Path.Combine(AppContext.BaseDirectory, "slugbase"));

    static void Frames(Player player, int count, params string[] buttons)
    {
        for (int i = 0; i < count; i++)
            Program.Frame(player, buttons);
    }

    /// <summary>
    /// Casts without checks, so an empty hand throws NullReferenceException and a hand holding
    /// something other than a spear throws InvalidCastException, failing the test.
    /// </summary>
    static AbstractSpear Held(Player player, int hand) => ((Spear)player.grasps[hand].grabbed).abstractSpear;

    [Fact]
    public void ModInitRunsTheGameInitAndOneLoaderWhoseExceptionIsLogged()
    {
        int inits = 0, loads = 0;
        var hook = Extras.WrapInit(_ => { loads++; throw new InvalidOperationException("loader failed"); });
        var log = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(log);
        try
        {
            // Two calls, each with an orig that counts inits, then a real OnModsInit. The expected
            // (2, 1) means the orig ran on each call but the throwing loader ran once in all, and
            // its exception never left the hook.
            hook(_ => inits++, new RainWorld());
            hook(_ => inits++, new RainWorld());
            new RainWorld().OnModsInit();
        }
        finally
        {
            Console.SetError(stderr);
        }
        Assert.Equal((2, 1), (inits, loads));
        Assert.Contains("loader failed", log.ToString());
    }

    [Fact]
    public void MushroomBoostWaitsOutItsCooldown()
    {
        var player = Program.NewPlayer("Enigma", 0);
        Program.Frame(player, "mp", "pckp");
        Assert.Equal(40, player.mushroomCounter);
        // This empty frame releases pickup so that the next frame is a fresh press; that press,
        // two frames after the first, adds nothing.
        Program.Frame(player);
        Program.Frame(player, "mp", "pckp");
        Frames(player, 16);
        // This press comes 19 frames after the first and still adds nothing; the one at 21 frames
        // lifts the counter from 40 to 80.
        Program.Frame(player, "mp", "pckp");
        Assert.Equal(40, player.mushroomCounter);
        Program.Frame(player);
        Program.Frame(player, "mp", "pckp");
        Assert.Equal(80, player.mushroomCounter);
    }

    [Fact]
    public void PickupWithoutMapGivesNoBoost()
    {
        var player = Program.NewPlayer("Enigma", 0);
        Program.Frame(player, "pckp");
        Assert.Equal(0, player.mushroomCounter);
    }

    [Fact]
    public void HoldingPickupCraftsASpecialSpear()
    {
        // A co-op partner that crafts nothing runs its own frames in between.
        var player = Program.NewPlayer("Enigma", 3, "spear");
        var partner = Program.NewPlayer("Enigma", 3);
        for (int i = 0; i < 105; i++)
        {
            Program.Frame(player, "pckp");
            Program.Frame(partner);
        }
        Assert.Equal((3, 0f), (player.FoodInStomach, Held(player, 0).hue));
        // The 106th held frame crafts: food goes from 3 to 2, the hue becomes 1.65 and
        // swallowAndRegurgitateCounter stays 0.
        Program.Frame(player, "pckp");
        Assert.Equal((2, 1.65f, 0), (player.FoodInStomach, Held(player, 0).hue, player.swallowAndRegurgitateCounter));
    }

    [Fact]
    public void TooLittleFoodOrAnExplosiveSpearCraftsNothing()
    {
        foreach (var player in new[] { Program.NewPlayer("Enigma", 0, "spear"), Program.NewPlayer("Enigma", 3, "explosive") })
        {
            Frames(player, 105, "pckp");
            Assert.Equal(0, player.swallowAndRegurgitateCounter);
            Program.Frame(player, "pckp");
            Assert.Equal(0f, Held(player, 0).hue);
        }
    }

    [Fact]
    public void AChargedElectricSpearShocksAndKeepsSpearAndFood()
    {
        var player = Program.NewPlayer("Enigma", 3, "electric");
        var spear = Held(player, 0);
        Frames(player, 106, "pckp");
        Assert.Equal((200, 3), (player.stun, player.FoodInStomach));
        Assert.Same(spear, Held(player, 0));
    }

    [Fact]
    public void ACharacterWithoutTheFeaturesGetsNothing()
    {
        // A swallow that the game has under way is left to it.
        var player = Program.NewPlayer("White", 3, "spear");
        player.swallowAndRegurgitateCounter = 30;
        Program.Frame(player, "mp", "pckp");
        Frames(player, 106, "pckp");
        Assert.Equal((0, 3, 0f, 30), (player.mushroomCounter, player.FoodInStomach, Held(player, 0).hue, player.swallowAndRegurgitateCounter));
    }

    [Fact]
    public void LoadingASaveGivesTheMark()
    {
        var save = new SaveState();
        save.LoadGame("", new RainWorldGame { StoryCharacter = "Enigma" });
        Assert.True(save.deathPersistentSaveData.theMark);
        var otherSave = new SaveState();
        otherSave.LoadGame("", new RainWorldGame { StoryCharacter = "White" });
        Assert.False(otherSave.deathPersistentSaveData.theMark);
    }
}
