// Stand-in for the Steam Workshop service: items are folders <id>/ (item.json) under the folder that STEAM_STANDIN_WORKSHOP names, installed ones have content/<id>/ there; the user's subscriptions, favourites and votes are kept in state.json there.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Steamworks
{
    /// <summary>
    /// item.json: {"id": 123, "title": "", "description": "", "tags": ["a"], "owner": 76561197960265729,
    /// "votes_up": 0, "votes_down": 0, "preview": "preview.png", "children": [456], "collection": false,
    /// "time_created": 1500000000, "time_updated": 1500000000} (times in Unix seconds; "collection" marks a collection,
    /// votes are the other users'). An item is installed when its folder content/<id>/ exists (named by its ID, as the
    /// platform's install folders are). No folder: an empty store.
    /// </summary>
    internal static class WorkshopStore
    {
        internal sealed class Item
        {
            [JsonProperty("id")] public ulong Id;
            [JsonProperty("title")] public string Title = string.Empty;
            [JsonProperty("description")] public string Description = string.Empty;
            [JsonProperty("tags")] public List<string> Tags = new List<string>();
            [JsonProperty("owner")] public ulong Owner;
            [JsonProperty("votes_up")] public uint VotesUp;
            [JsonProperty("votes_down")] public uint VotesDown;
            [JsonProperty("preview")] public string Preview;
            [JsonProperty("children")] public List<ulong> Children = new List<ulong>();
            [JsonProperty("collection")] public bool Collection;
            [JsonProperty("time_created")] public uint TimeCreated;
            [JsonProperty("time_updated")] public uint TimeUpdated;
            [JsonIgnore] public string Folder;

            public string ContentFolder
            {
                // Installed content sits in content/<id> directly under the store's root folder,
                // with no app-id level, unlike the Steam client, which installs Workshop items
                // under steamapps/workshop/content/<app id>/<id>.
                get { return Path.Combine(Root, "content", Id.ToString()); }
            }

            public bool IsInstalled
            {
                get { return Directory.Exists(ContentFolder); }
            }
        }

        /// <summary>The local user's lists, oldest first, and votes (true for up).</summary>
        internal sealed class State
        {
            [JsonProperty("subscribed")] public List<ulong> Subscribed = new List<ulong>();
            [JsonProperty("favorites")] public List<ulong> Favorites = new List<ulong>();
            [JsonProperty("votes")] public Dictionary<ulong, bool> Votes = new Dictionary<ulong, bool>();
        }

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("STEAM_STANDIN_WORKSHOP");
                return string.IsNullOrEmpty(root) ? null : root;
            }
        }

        internal static List<Item> LoadItems()
        {
            List<Item> items = new List<Item>();
            if (Root == null || !Directory.Exists(Root))
            {
                return items;
            }
            foreach (string folder in Directory.GetDirectories(Root))
            {
                ulong id;
                if (ulong.TryParse(Path.GetFileName(folder), out id))
                {
                    Item item = Find(id);
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }
            items.Sort((a, b) => a.Id.CompareTo(b.Id));
            return items;
        }

        internal static Item Find(ulong id)
        {
            if (Root == null)
            {
                return null;
            }
            string folder = Path.Combine(Root, id.ToString());
            string file = Path.Combine(folder, "item.json");
            if (!File.Exists(file))
            {
                return null;
            }
            Item item = JsonConvert.DeserializeObject<Item>(File.ReadAllText(file)) ?? new Item();
            item.Id = id;
            item.Folder = folder;
            return item;
        }

        internal static State LoadState()
        {
            string file = Root == null ? null : Path.Combine(Root, "state.json");
            if (file == null || !File.Exists(file))
            {
                return new State();
            }
            return JsonConvert.DeserializeObject<State>(File.ReadAllText(file)) ?? new State();
        }

        internal static void SaveState(State state)
        {
            if (Root != null)
            {
                Directory.CreateDirectory(Root);
                File.WriteAllText(Path.Combine(Root, "state.json"), JsonConvert.SerializeObject(state, Formatting.Indented));
            }
        }

        internal static uint VotesUp(Item item, State state)
        {
            bool up;
            return item.VotesUp + (state.Votes.TryGetValue(item.Id, out up) && up ? 1u : 0u);
        }

        internal static uint VotesDown(Item item, State state)
        {
            bool up;
            return item.VotesDown + (state.Votes.TryGetValue(item.Id, out up) && !up ? 1u : 0u);
        }

        internal static int ContentSize(Item item)
        {
            long size = 0;
            if (item.IsInstalled)
            {
                foreach (string file in Directory.GetFiles(item.ContentFolder, "*", SearchOption.AllDirectories))
                {
                    size += new FileInfo(file).Length;
                }
            }
            return (int)Math.Min(size, int.MaxValue);
        }
    }
}
