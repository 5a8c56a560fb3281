// Stand-in for the SimpleJSON library: a tree of JSON objects and string values, read with System.Text.Json and written back as JSON text.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return From(doc.RootElement);
		}

		/// <summary>Objects become JSONClass, every other value its text.</summary>
		static JSONNode From(JsonElement e)
		{
			JSONClass node = new JSONClass();
			if (e.ValueKind == JsonValueKind.Object)
				foreach (JsonProperty p in e.EnumerateObject())
					node.Add(p.Name, From(p.Value));
			else
				return new JSONData(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText());
			return node;
		}
	}

	public class JSONNode
	{
		/// <summary>A missing key reads as an empty node; writing through it creates the missing objects.</summary>
		public virtual JSONNode this[string key]
		{
			get { return new JSONLazyCreator(this, key); }
			set { }
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONLazyCreator(this, index.ToString()); }
		}

		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode d) { return d == null || d is JSONLazyCreator ? null : d.Value; }
	}

	public class JSONData : JSONNode
	{
		string value;
		public JSONData(string value) { this.value = value; }
		public override string Value { get { return value; } }
		public override string ToString() { return JsonSerializer.Serialize(value); }
	}

	public class JSONClass : JSONNode
	{
		List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get
			{
				int i = items.FindIndex(p => p.Key == key);
				return i < 0 ? new JSONLazyCreator(this, key) : items[i].Value;
			}
			set { Add(key, value); }
		}

		/// <summary>The index-th value, in the order the keys were added.</summary>
		public override JSONNode this[int index]
		{
			get { return index < 0 || index >= items.Count ? new JSONLazyCreator(this, index.ToString()) : items[index].Value; }
		}

		public override int Count { get { return items.Count; } }

		/// <summary>Adds the key, or replaces its value when it is already there.</summary>
		public void Add(string key, JSONNode node)
		{
			int i = items.FindIndex(p => p.Key == key);
			if (i < 0)
				items.Add(new KeyValuePair<string, JSONNode>(key, node));
			else
				items[i] = new KeyValuePair<string, JSONNode>(key, node);
		}

		public override string ToString()
		{
			return "{" + string.Join(",", items.Select(p => JsonSerializer.Serialize(p.Key) + ":" + (p.Value == null ? "null" : p.Value.ToString()))) + "}";
		}
	}

	/// <summary>The node read for a missing key: empty, until something is written into it.</summary>
	class JSONLazyCreator : JSONNode
	{
		JSONNode parent;
		string key;
		JSONClass created;

		public JSONLazyCreator(JSONNode parent, string key)
		{
			this.parent = parent;
			this.key = key;
		}

		JSONClass Create()
		{
			if (created == null)
			{
				created = new JSONClass();
				parent[key] = created;
			}
			return created;
		}

		public override JSONNode this[string key]
		{
			get { return created != null ? created[key] : new JSONLazyCreator(this, key); }
			set { Create()[key] = value; }
		}

		public override JSONNode this[int index]
		{
			get { return this[index.ToString()]; }
		}

		public override string ToString() { return ""; }
	}
}
