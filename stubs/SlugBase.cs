// Replacement for SlugBase's characters and features: each character's JSON file in a mod's slugbase/
// folder gives the values of its features.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace SlugBase
{
    public static class SlugBaseCharacter
    {
        static readonly Dictionary<string, JObject> characters = new Dictionary<string, JObject>();

        public static void LoadFolder(string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "*.json"))
            {
                var character = JObject.Parse(File.ReadAllText(file));
                characters[(string)character["id"]] = character;
            }
        }

        internal static JToken Feature(string character, string id)
            => characters.TryGetValue(character, out var json) ? json["features"]?[id] : null;
    }
}

namespace SlugBase.Features
{
    public class Feature<T>
    {
        public readonly string ID;

        public Feature(string id) => ID = id;

        protected bool TryGet(string character, out T value)
        {
            var token = SlugBaseCharacter.Feature(character, ID);
            value = token == null ? default : token.ToObject<T>();
            return token != null;
        }

        public bool TryGet(RainWorldGame game, out T value) => TryGet(game.StoryCharacter, out value);
    }

    public class PlayerFeature<T> : Feature<T>
    {
        public PlayerFeature(string id) : base(id) { }

        public bool TryGet(Player player, out T value) => TryGet(player.SlugCatClass, out value);
    }

    public static class FeatureTypes
    {
        public static PlayerFeature<int> PlayerInt(string id) => new PlayerFeature<int>(id);
        public static PlayerFeature<float> PlayerFloat(string id) => new PlayerFeature<float>(id);
        public static Feature<bool> GameBool(string id) => new Feature<bool>(id);
    }
}
