// Stand-in for the Input System's InputActionAsset: the action maps read from an .inputactions JSON.
using System;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        InputActionMap[] m_Maps = Array.Empty<InputActionMap>();

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(json, options))
            {
                asset.name = Str(doc.RootElement, "name");
                // Only the asset name and its maps are read; the Input System's FromJson also
                // loads the JSON's control schemes into controlSchemes, which this stub skips.
                if (doc.RootElement.TryGetProperty("maps", out JsonElement maps))
                {
                    var list = new System.Collections.Generic.List<InputActionMap>();
                    foreach (JsonElement m in maps.EnumerateArray())
                        list.Add(new InputActionMap(asset, m));
                    asset.m_Maps = list.ToArray();
                }
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap found = Array.Find(m_Maps, m => Matches(m.name, m.m_Id, nameOrId));
            if (found == null && throwIfNotFound)
                throw new ArgumentException("Cannot find action map '" + nameOrId + "' in '" + name + "'", nameof(nameOrId));
            return found;
        }

        // "Map/Action", or an action name or id searched in every map.
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            InputAction found = null;
            if (slash >= 0)
                found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            else
                foreach (InputActionMap m in m_Maps)
                    found = found ?? m.FindAction(actionNameOrId);
            if (found == null && throwIfNotFound)
                throw new ArgumentException("No action '" + actionNameOrId + "' in '" + name + "'", nameof(actionNameOrId));
            return found;
        }

        public void Enable()
        {
            foreach (InputActionMap m in m_Maps)
                m.Enable();
        }

        public void Disable()
        {
            foreach (InputActionMap m in m_Maps)
                m.Disable();
        }

        internal static string Str(JsonElement e, string key) =>
            e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";

        internal static bool Bool(JsonElement e, string key) =>
            e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.True;

        internal static bool Matches(string name, string id, string key) =>
            string.Equals(name, key, StringComparison.OrdinalIgnoreCase) || (id.Length > 0 && id.Trim('{', '}') == key.Trim('{', '}'));
    }
}
