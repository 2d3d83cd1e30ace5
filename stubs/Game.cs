// Stand-in for the game (Rain World): only what the plug-in uses, each doing the plainest thing that lets
// it run. Calling a hooked method runs the plug-in's hooks around the game's own body.
using System;
using System.Collections.Generic;
using UnityEngine;

public class RainWorld
{
    public void OnModsInit() => On.RainWorld.Wrap(new On.RainWorld.orig_OnModsInit(self => { }))(this);
}

public class RainWorldGame
{
    public string StoryCharacter;
    int lastID;

    public int GetNewID() => ++lastID;
}

public class SaveState
{
    public DeathPersistentSaveData deathPersistentSaveData = new DeathPersistentSaveData();

    /// <summary>
    /// The game's own body here is empty, so theMark keeps its false default unless a hook sets it,
    /// whereas the game's LoadGame reads the save data from str.
    /// </summary>
    public void LoadGame(string str, RainWorldGame game)
        => On.SaveState.Wrap(new On.SaveState.orig_LoadGame((self, s, g) => { }))(this, str, game);
}

public class DeathPersistentSaveData
{
    public bool theMark;
}

public static class ModManager
{
    public static bool MMF;
}

public class MultiplayerUnlocks
{
    public class SandboxUnlockID { }
}

namespace JollyCoop
{
    public static class JollyCustom { }
}

public enum SoundID { Slugcat_Swallow_Item, Zapper_Zap }

public class World { }

public struct WorldCoordinate { }

public class Room
{
    public World world = new World();
    public RainWorldGame game = new RainWorldGame();
    public AbstractRoom abstractRoom;
    public List<UpdatableAndDeletable> updateList = new List<UpdatableAndDeletable>();

    public Room() => abstractRoom = new AbstractRoom { realizedRoom = this };

    public void AddObject(UpdatableAndDeletable obj)
    {
        obj.room = this;
        updateList.Add(obj);
    }

    /// <summary>
    /// Both overloads play no sound, unlike the game's.
    /// </summary>
    public void PlaySound(SoundID soundId, BodyChunk chunk) { }

    public void PlaySound(SoundID soundId, Vector2 pos, float vol, float pitch) { }
}

public class AbstractRoom
{
    public Room realizedRoom;
    public List<AbstractPhysicalObject> entities = new List<AbstractPhysicalObject>();

    public void AddEntity(AbstractPhysicalObject ent)
    {
        ent.Room = this;
        entities.Add(ent);
    }

    public void RemoveEntity(AbstractPhysicalObject ent) => entities.Remove(ent);
}

public class UpdatableAndDeletable
{
    public Room room;

    public void RemoveFromRoom()
    {
        room.updateList.Remove(this);
        room = null;
    }
}

public class BodyChunk
{
    public Vector2 pos;
}

public class PhysicalObject : UpdatableAndDeletable
{
    public AbstractPhysicalObject abstractPhysicalObject;
    public BodyChunk firstChunk = new BodyChunk();
}

public class AbstractPhysicalObject
{
    public class AbstractObjectType
    {
        public static readonly AbstractObjectType Spear = new AbstractObjectType();
    }

    public AbstractObjectType type;
    public PhysicalObject realizedObject;
    public AbstractRoom Room;
}

public class AbstractSpear : AbstractPhysicalObject
{
    public bool explosive, electric;
    public float hue;
    public int electricCharge;

    public AbstractSpear(World world, Spear realizedObject, WorldCoordinate pos, int ID, bool explosive, float hue)
    {
        type = AbstractObjectType.Spear;
        this.realizedObject = realizedObject;
        this.explosive = explosive;
        this.hue = hue;
    }

    public void RealizeInRoom()
    {
        realizedObject = new Spear { abstractPhysicalObject = this };
        Room.realizedRoom.AddObject(realizedObject);
    }
}

public class Spear : PhysicalObject
{
    public AbstractSpear abstractSpear => (AbstractSpear)abstractPhysicalObject;
}

public interface IPlayerEdible
{
    bool Edible { get; }
}

public class CreatureTemplate
{
    public class Type { }

    public int meatPoints;
}

public class AbstractCreature
{
    public WorldCoordinate pos;
}

public class Creature : PhysicalObject
{
    public class Grasp
    {
        public PhysicalObject grabbed;
    }

    public Grasp[] grasps = new Grasp[2];
    public CreatureTemplate Template = new CreatureTemplate();
    public AbstractCreature abstractCreature = new AbstractCreature();
    public int stun;
    public float Submersion;

    public BodyChunk mainBodyChunk => firstChunk;

    public void Stun(int st) => stun = st;

    public void ReleaseGrasp(int grasp) => grasps[grasp] = null;
}

public class ZapCoil
{
    public class ZapFlash : UpdatableAndDeletable
    {
        public ZapFlash(Vector2 pos, float size) { }
    }
}

public class UnderwaterShock : UpdatableAndDeletable
{
    /// <summary>
    /// Every argument is ignored, so nothing is shocked, unlike the game's UnderwaterShock.
    /// </summary>
    public UnderwaterShock(Room room, Creature expemptFromShock, Vector2 pos, int lifeTime, float rad, float damage, Creature killTagHolder, Color color) { }
}

public class CreatureSpasmer : UpdatableAndDeletable
{
    public CreatureSpasmer(Creature crit, bool allowDead, int spasms) { }
}

public class Player : Creature
{
    public struct InputPackage
    {
        public bool pckp, mp;
        public int y;
    }

    public string SlugCatClass;
    public InputPackage[] input = new InputPackage[10];
    public int FoodInStomach, mushroomCounter, swallowAndRegurgitateCounter, eatMeat;
    public bool craftingObject, craftingTutorial;
    public AbstractPhysicalObject objectInStomach;
    InputPackage controller;

    /// <summary>
    /// Always false, whatever the character or creature, unlike the game's check.
    /// </summary>
    public bool CanEatMeat(Creature crit) => false;

    public void SubtractFood(int sub) => FoodInStomach -= sub;

    public int FreeHand() => Array.IndexOf(grasps, null);

    public void SlugcatGrab(PhysicalObject obj, int graspUsed) => grasps[graspUsed] = new Grasp { grabbed = obj };

    public void checkInput() => On.Player.Wrap(new On.Player.orig_checkInput(self =>
    {
        Array.Copy(self.input, 0, self.input, 1, self.input.Length - 1);
        self.input[0] = self.controller;
    }))(this);

    public void PickupPressed() => On.Player.Wrap(new On.Player.orig_PickupPressed(self => { }))(this);

    public void GrabUpdate(bool eu) => On.Player.Wrap(new On.Player.orig_GrabUpdate((self, e) => { }))(this, eu);

    /// <summary>
    /// One frame as the game runs it: the frame's input, a fresh pickup press, then the grab update.
    /// </summary>
    public void Update(InputPackage frameInput)
    {
        // The game's Player.Update(bool eu) reads the controller itself and does much more; here
        // the frame's input is passed in, and no hook on Update is run.
        controller = frameInput;
        checkInput();
        if (input[0].pckp && !input[1].pckp)
            PickupPressed();
        GrabUpdate(true);
    }
}
