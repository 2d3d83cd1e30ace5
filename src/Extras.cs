using System;

using UnityEngine;

/// <summary>
/// A class containing some extra function definitions.
/// </summary>
static class Extras
{
    /// <summary>
    /// For loading all needed resources at the right time.
    /// </summary>
    static bool _initialized;

    /// <summary>
    /// Wrap ExtEnums and loading time.
    /// </summary>
    /// <param name="loadResources"></param>
    /// <returns></returns>
    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        // Returns a hook that runs the original mod init first, then loads resources exactly once
        // even if OnModsInit fires again.
        return new On.RainWorld.hook_OnModsInit(
            (orig, self) =>
            {
                orig(self);
                try
                {
                    // The flag is set before loading, so a throwing loader is never retried.
                    if (!_initialized)
                    {
                        _initialized = true;
                        loadResources(self);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged rather than rethrown so one failure does not break the
                    // rest of mod init.
                    Debug.LogException(ex);
                }
            }
        );
    }
}
