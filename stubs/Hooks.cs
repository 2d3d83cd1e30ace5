// Stand-in for the game's generated On.* hooks: each event wraps the game's own method, the hook added
// last outermost, so that a hook's orig calls the next one in.
using System;

namespace On
{
    static class HookChain
    {
        internal static T Wrap<T>(Delegate hooks, T orig, Func<Delegate, T, T> wrap)
        {
            foreach (var hook in hooks?.GetInvocationList() ?? new Delegate[0])
                orig = wrap(hook, orig);
            return orig;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        public static event hook_OnModsInit OnModsInit;

        internal static orig_OnModsInit Wrap(orig_OnModsInit orig)
            => HookChain.Wrap(OnModsInit, orig, (hook, next) => self => ((hook_OnModsInit)hook)(next, self));
    }

    public static class Player
    {
        public delegate void orig_PickupPressed(global::Player self);
        public delegate void hook_PickupPressed(orig_PickupPressed orig, global::Player self);
        public static event hook_PickupPressed PickupPressed;

        public delegate void orig_checkInput(global::Player self);
        public delegate void hook_checkInput(orig_checkInput orig, global::Player self);
        public static event hook_checkInput checkInput;

        public delegate void orig_GrabUpdate(global::Player self, bool eu);
        public delegate void hook_GrabUpdate(orig_GrabUpdate orig, global::Player self, bool eu);
        public static event hook_GrabUpdate GrabUpdate;

        internal static orig_PickupPressed Wrap(orig_PickupPressed orig)
            => HookChain.Wrap(PickupPressed, orig, (hook, next) => self => ((hook_PickupPressed)hook)(next, self));

        internal static orig_checkInput Wrap(orig_checkInput orig)
            => HookChain.Wrap(checkInput, orig, (hook, next) => self => ((hook_checkInput)hook)(next, self));

        internal static orig_GrabUpdate Wrap(orig_GrabUpdate orig)
            => HookChain.Wrap(GrabUpdate, orig, (hook, next) => (self, eu) => ((hook_GrabUpdate)hook)(next, self, eu));
    }

    public static class SaveState
    {
        public delegate void orig_LoadGame(global::SaveState self, string str, global::RainWorldGame game);
        public delegate void hook_LoadGame(orig_LoadGame orig, global::SaveState self, string str, global::RainWorldGame game);
        public static event hook_LoadGame LoadGame;

        internal static orig_LoadGame Wrap(orig_LoadGame orig)
            => HookChain.Wrap(LoadGame, orig, (hook, next) => (self, str, game) => ((hook_LoadGame)hook)(next, self, str, game));
    }
}
