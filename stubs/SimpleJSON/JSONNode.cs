// Stand-in for SimpleJSON's JSONNode (the library is not here): parsing hands on to System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal readonly JsonNode m_node;

		JSONNode(JsonNode node) { m_node = node; }

		public static JSONNode Parse(string aJSON) { return new JSONNode(JsonNode.Parse(aJSON)); }
	}
}
