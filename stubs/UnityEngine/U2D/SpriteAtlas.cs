// Stands in for UnityEngine.U2D.SpriteAtlas: a list of sprite names giving blank sprites.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly List<string> names = new List<string>();

        internal static SpriteAtlas FromJson(string json)
        {
            var atlas = new SpriteAtlas();
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement sprites;
                if (doc.RootElement.TryGetProperty("sprites", out sprites))
                    foreach (JsonElement s in sprites.EnumerateArray()) atlas.names.Add(s.GetString());
            }
            return atlas;
        }

        /// <summary>A new blank sprite named name for a listed name, null otherwise.</summary>
        public Sprite GetSprite(string name) { return names.Contains(name) ? new Sprite { name = name } : null; }
    }
}
