// Stand-in for the SimpleJSON library: a JSON node whose parsing and writing are handed to System.Text.Json.
using System;
using System.Text;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        JsonNode m_node;

        JSONNode(JsonNode node)
        {
            m_node = node;
        }

        static JSONNode Wrap(JsonNode node)
        {
            return node == null ? null : new JSONNode(node);
        }

        internal static JSONNode Parse(string aJSON)
        {
            return Wrap(JsonNode.Parse(aJSON));
        }

        // A key that is absent gives null.
        public JSONNode this[string aKey]
        {
            get
            {
                JsonObject obj = m_node as JsonObject;
                if (obj == null || !obj.TryGetPropertyValue(aKey, out JsonNode child))
                    return null;
                return Wrap(child);
            }
        }

        // An index outside the array gives null.
        public JSONNode this[int aIndex]
        {
            get
            {
                JsonArray array = m_node as JsonArray;
                if (array == null || aIndex < 0 || aIndex >= array.Count)
                    return null;
                return Wrap(array[aIndex]);
            }
        }

        // Adding under a key that is already there replaces its value.
        public void Add(string aKey, JSONNode aItem)
        {
            m_node.AsObject()[aKey] = aItem == null ? null : aItem.m_node.DeepClone();
        }

        public void Remove(string aKey)
        {
            m_node.AsObject().Remove(aKey);
        }

        public string SaveToBase64()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(m_node.ToJsonString()));
        }

        public static JSONNode LoadFromBase64(string aBase64)
        {
            return Parse(Encoding.UTF8.GetString(Convert.FromBase64String(aBase64)));
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONNode(JsonValue.Create(s));
        }

        // A string value gives its text, a number or a bool its JSON text.
        public static explicit operator string(JSONNode d)
        {
            if (d == null)
                return null;
            JsonValue value = d.m_node as JsonValue;
            if (value != null && value.TryGetValue(out string text))
                return text;
            return d.m_node.ToJsonString();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
