/*
 * Adds three abilities to a SlugBase slugcat, each gated by a feature in its definition: pressing
 * the map key adds food to the mushroom counter, with a cooldown; holding pickup with a plain
 * spear turns food pips into a new spear; and the mark is granted on every save load. Each ability
 * works by hooking a vanilla method and calling the original first. Per-player cooldowns, recharge
 * flags and crafting progress live in weak tables keyed by Player, so each co-op player keeps
 * separate state and entries go away with the Player object. The hooks take effect once OnEnable
 * has run.
 */
using BepInEx;

using CreatureType = CreatureTemplate.Type;
using SandboxUnlockID = MultiplayerUnlocks.SandboxUnlockID;

using SlugBase.Features;
using static SlugBase.Features.FeatureTypes;
using JollyCoop;

using System;
using System.Runtime.CompilerServices;

using Random = UnityEngine.Random;

namespace SlugTemplate
{
    /// <summary>
    /// MOD_ID doubles as the BepInEx plugin GUID, so it must stay unique among loaded plugins.
    /// </summary>
    [BepInPlugin(MOD_ID, "Ellania Slugcats - The Enigma", "0.1.0")]

    class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Runs after the original OnModsInit, through the wrapper from Extras.WrapInit, which
        /// calls it at most once and logs any exception instead of letting it escape.
        /// </summary>
        private void LoadResources(RainWorld rainWorld)
        {
            
        }

        private void Mushroom_Effect(On.Player.orig_PickupPressed orig, Player self)
        {
            orig(self);
            // Both ref locals point into boxed table entries, so assigning them updates the stored
            // per-player state. A player seen for the first time starts with a cooldown of 0.
            ref float MushroomEffectCooldown = ref MushroomEffectCooldowns.GetOrCreateValue(self).Value;
            // The factory makes a first lookup report the effect as recharged.
            ref bool MushroomEfectRecharged = ref MushroomEfectRechargedStates.GetValue(self, _ => new(true)).Value;

            if(MushroomEffect.TryGet(self, out int bonus_food))
            {
                // Only the cooldown gates use. The recharged flag just tells the checkInput hook
                // whether to keep counting down.
                if((self.input[0].mp || self.input[1].mp) && MushroomEffectCooldown <= 0)
                {
                    MushroomEfectRecharged = false;
                    // The feature value is added as-is: with bonus_food 40, mushroomCounter rises
                    // by 40 on each accepted press.
                    self.mushroomCounter += bonus_food;
                    MushroomEffectCooldown = 10;
                }
            }
        }

        private void Mushroom_Effect_Cooldown_Decrease(On.Player.orig_checkInput orig, Player self)
        {
            orig(self);
            ref float MushroomEffectCooldown = ref MushroomEffectCooldowns.GetOrCreateValue(self).Value;
            ref bool MushroomEfectRecharged = ref MushroomEfectRechargedStates.GetValue(self, _ => new(true)).Value;

            // If this feature is absent for the player, nothing counts down, so the cooldown stays
            // at 10 after the first use.
            if(MushroomEffectCooldownDecrease.TryGet(self, out float mult))
            {
                // Example: mult 0.5 takes the cooldown from 10 to 0 in 20 input checks. The flag
                // then stops further subtraction, so the value settles at or just under zero.
                if(MushroomEffectCooldown >= 0 && !MushroomEfectRecharged) MushroomEffectCooldown -= mult;
                if(MushroomEffectCooldown <= 0 && !MushroomEfectRecharged)
                {
                    MushroomEfectRecharged = true;
                }
            }
        }

        private void Grab_Update_Enigma(On.Player.orig_GrabUpdate orig, Player self, bool eu)
        {
            orig(self, eu);
            // Counts consecutive frames of crafting progress for this player, separate from the
            // vanilla counter it is mirrored into.
            ref int enigmaRegurgitateCounter = ref enigmaRegurgitateCounters.GetOrCreateValue(self).Value;

            bool craftingThisFrame = false;
            int slotNum = 0;

            if(self.input[0].pckp == true)
            {
                if(Can_Be_Crafted_Enigma(self))
                {
                    self.craftingObject = true;
                    craftingThisFrame = true;
                    slotNum = -1;
                }
            }

            int eatGrasp = 0;

            // With MMF on, a creature held only in the second hand is the one checked for eating.
            if(ModManager.MMF)
            {
                if(self.grasps[0] == null || !(self.grasps[0].grabbed is Creature))
                {
                    if (self.grasps[1] != null && self.grasps[1].grabbed is Creature)
                    {
                        eatGrasp = 1;
                    }
                }
            }

            // While the held creature is being eaten, return before any crafting logic, leaving
            // the crafting counter as it is.
            if(self.input[0].pckp == true && self.grasps[eatGrasp] != null && self.grasps[eatGrasp].grabbed is Creature && self.CanEatMeat(self.grasps[eatGrasp].grabbed as Creature) && (self.grasps[eatGrasp].grabbed as Creature).Template.meatPoints > 0)
            {
                return;
            }

            // Also return while meat eating is past 60 after pickup is released, so eating is not
            // interrupted by a counter reset.
            if(self.input[0].pckp == false && self.grasps[eatGrasp] != null && self.eatMeat > 60)
            {
                return;
            }

            if(craftingThisFrame)
            {
                if(self.craftingObject)
                {
                    enigmaRegurgitateCounter++;
                    self.swallowAndRegurgitateCounter = enigmaRegurgitateCounter;

                    // The counter rises by one per frame, so the spit-up happens on the 106th
                    // frame in a row, after which both counters restart from zero.
                    if(self.swallowAndRegurgitateCounter > 105)
                    {
                        Spit_Up_Object_Enigma(self);

                        enigmaRegurgitateCounter = 0;
                        self.swallowAndRegurgitateCounter = 0;
                    }
                }
                else
                {
                    if(enigmaRegurgitateCounter > 0)
                    {
                        enigmaRegurgitateCounter--;
                        self.swallowAndRegurgitateCounter = enigmaRegurgitateCounter;
                    }

                    if (enigmaRegurgitateCounter > 0)
                    {
                        enigmaRegurgitateCounter--;
                        self.swallowAndRegurgitateCounter = enigmaRegurgitateCounter;
                    }
                }
            }
            else if(enigmaRegurgitateCounter > 0)
            {
                // Any frame without a craftable spear under pickup drops crafting progress straight
                // to zero; otherwise the vanilla swallow counter is left to the game.
                enigmaRegurgitateCounter = 0;
                self.swallowAndRegurgitateCounter = enigmaRegurgitateCounter;
            }
        }

        private bool Can_Be_Crafted_Enigma(Player self)
        {
            // True only when Make_Special_Spear finds a convertible spear.
            if(Make_Special_Spear(self) != null || (self.input[0].y == 1 && Make_Special_Spear(self) != null))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the Spear type when the slugcat has the feature, holds nothing edible in any
        /// hand, and holds a non-explosive spear with hue 0. That spear must be in the first hand,
        /// or in the second hand with the first hand empty and nothing in the stomach. The slugcat
        /// also needs at least spearFoodRequirement food pips. Example: a requirement of 2 with 1
        /// pip gives null.
        /// </summary>
        private AbstractPhysicalObject.AbstractObjectType Make_Special_Spear(Player self)
        {
            //if you have something edible in hand, return null
            if(MakeSpecialSpear.TryGet(self, out int spearFoodRequirement))
            {
                for(int slotNumSPEAR = 0; slotNumSPEAR < self.grasps.Length; slotNumSPEAR++)
                {
                    if(self.grasps[slotNumSPEAR] != null && self.grasps[slotNumSPEAR].grabbed is IPlayerEdible && (self.grasps[slotNumSPEAR].grabbed as IPlayerEdible).Edible == true)
                        return null;
                }

                if((self.grasps[0] != null && self.grasps[0].grabbed is Spear && ((self.grasps[0].grabbed as Spear).abstractSpear.explosive == false) && ((self.grasps[0].grabbed as Spear).abstractSpear.hue == 0))
                    || (self.grasps[0] == null && self.grasps[1] != null && self.grasps[1].grabbed is Spear && ((self.grasps[1].grabbed as Spear).abstractSpear.explosive == false) && ((self.grasps[1].grabbed as Spear).abstractSpear.hue == 0) && self.objectInStomach == null))
                {
                    return self.FoodInStomach < spearFoodRequirement ? null : AbstractPhysicalObject.AbstractObjectType.Spear;
                }           
            }

            return null;
        }

        private void Spit_Up_Object_Enigma(Player self)
        {
            if(MakeSpecialSpear.TryGet(self, out int convertPointCost))
            {
                self.craftingTutorial = true;
                self.room.PlaySound(SoundID.Slugcat_Swallow_Item, self.mainBodyChunk);

                // The first held non-explosive spear found is the one converted; the loop ends
                // with a return once it is handled.
                for(int i = 0; i < self.grasps.Length; i++)
                {
                    if(self.grasps[i] != null)
                    {
                        AbstractPhysicalObject heldObject = self.grasps[i].grabbed.abstractPhysicalObject;

                        if(heldObject.type == AbstractPhysicalObject.AbstractObjectType.Spear && (heldObject as AbstractSpear).explosive == false)
                        {
                            // A charged electric spear is not converted: the player is zapped,
                            // stunned for 200 frames and spasms, and no food is taken.
                            if((heldObject as AbstractSpear).electric == true && (heldObject as AbstractSpear).electricCharge > 0)
                            {
                                self.room.AddObject(new ZapCoil.ZapFlash(self.firstChunk.pos, 10f));
                                self.room.PlaySound(SoundID.Zapper_Zap, self.firstChunk.pos, 1f, 1.5f + Random.value * 1.5f);

                                // The underwater shock is only added when the player is more than
                                // half submerged.
                                if(self.Submersion > 0.5f)
                                    self.room.AddObject(new UnderwaterShock(self.room, null, self.firstChunk.pos, 10, 800f, 2f, self, new UnityEngine.Color(0.8f, 0.8f, 1f)));
                                self.Stun(200);
                                self.room.AddObject(new CreatureSpasmer(self, false, 200));
                                return;
                            }

                            self.room.AddObject(new ZapCoil.ZapFlash(self.firstChunk.pos, 10f));
                            // Releasing first frees the hand, so FreeHand can offer it for the new
                            // spear.
                            self.ReleaseGrasp(i);
                            heldObject.realizedObject.RemoveFromRoom();
                            self.room.abstractRoom.RemoveEntity(heldObject);
                            // The cost is the same feature value that Make_Special_Spear requires
                            // as stored food.
                            self.SubtractFood(convertPointCost);

                            // The new spear is placed at the player's position with a fresh ID and
                            // is realized before grabbing, because SlugcatGrab takes the realized
                            // object.
                            AbstractSpear specialSpearSpit = new AbstractSpear(self.room.world, null, self.abstractCreature.pos, self.room.game.GetNewID(), false, 1.65f);
                            self.room.abstractRoom.AddEntity(specialSpearSpit);
                            specialSpearSpit.RealizeInRoom();

                            // With no free hand, the new spear stays in the room.
                            if(self.FreeHand() == -1)
                                return;

                            self.SlugcatGrab(specialSpearSpit.realizedObject, self.FreeHand());
                            return;
                        }
                    }
                }
            }

            return;           
        }

        /// <summary>
        /// Gives you THE MARK
        /// </summary>
        /// <param name="orig"></param>
        /// <param name="self"></param>
        /// <param name="str"></param>
        /// <param name="game"></param>
        private void The_Mark(On.SaveState.orig_LoadGame orig, SaveState self, string str, RainWorldGame game)
        {
            // Vanilla loading runs first, so the flag set below overrides whatever the save held.
            orig(self, str, game);
            // The feature is read from the game, not a player, and the mark is set again on every
            // load while it is true.
            if(TheMark.TryGet(game, out bool hasMark) && hasMark)
                self.deathPersistentSaveData.theMark = true;
        }

        //Constants
        private const string MOD_ID = "ellaniaslugcats.enigma";

        //Hooks
        public void OnEnable()
        {
            // OnModsInit may run more than once; the wrapper's static flag keeps resource loading
            // to a single call.
            On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);

            On.Player.PickupPressed += Mushroom_Effect;
            On.Player.checkInput += Mushroom_Effect_Cooldown_Decrease;
            On.Player.GrabUpdate += Grab_Update_Enigma;
            On.SaveState.LoadGame += The_Mark;
        }

        /// <summary>
        /// SlugBase player features are read from the slugcat's definition; TryGet fails for
        /// slugcats that do not define them, which switches the matching ability off.
        /// </summary>
        public static readonly PlayerFeature<int> MushroomEffect = PlayerInt("fenlator/mushroom_effect");
        public static readonly PlayerFeature<float> MushroomEffectCooldownDecrease = PlayerFloat("fenlator/mushroom_effect_cooldown_decrease");
        /// <summary>
        /// Cooldown state is stored per player, so each player has a cooldown of its own.
        /// </summary>
        private readonly ConditionalWeakTable<Player, StrongBox<float>> MushroomEffectCooldowns = new();
        /// <summary>
        /// Entries default to true through the GetValue factories in both mushroom hooks.
        /// </summary>
        private readonly ConditionalWeakTable<Player, StrongBox<bool>> MushroomEfectRechargedStates = new();
        /// <summary>
        /// One value serves as both the food required to craft and the food subtracted when the
        /// spear is made.
        /// </summary>
        public static readonly PlayerFeature<int> MakeSpecialSpear = PlayerInt("fenlator/make_special_spear");
        public static readonly Feature<bool> TheMark = GameBool("fenlator/the_mark");
        /// <summary>
        /// Holds the frame count that Grab_Update_Enigma raises while crafting and resets when
        /// crafting stops.
        /// </summary>
        private readonly ConditionalWeakTable<Player, StrongBox<int>> enigmaRegurgitateCounters = new();
    }
}
