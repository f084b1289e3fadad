/*
 * Describes one edge from a navigation node to another. Only the target's GameObject name is
 * serialized, and the node property resolves that name lazily through the shared
 * MonsterNavigationNode.nodes table.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class MonsterNavigationNeighbour
{
	
	public string name;
	
	public bool follow;
	
	public bool useJumpTriggers;
	
	public MonsterNavigationDirection direction;
	
	[NonSerialized]
	public MonsterNavigationNode _node;
	
	public MonsterNavigationNeighbour()
	{
		// A new edge is followed and uses jump triggers unless set otherwise.
		follow = true;
		useJumpTriggers = true;
	}
	
	public MonsterNavigationNode node
	{
		get
		{
			if (!_node)
			{
				MonsterNavigationNode.nodes.TryGetValue(name, out _node);
			}
			// On a miss the whole table is rebuilt from every node in the scene, refreshing
			// entries for other names too; if the name is still not found, null is returned.
			if (!_node)
			{
				MonsterNavigationNode.nodes.Clear();
				{
					MonsterNavigationNode[] items = (MonsterNavigationNode[])UnityEngine.Object.FindObjectsOfType(typeof(MonsterNavigationNode));
					for (int itemIndex = 0, itemsLen = items.Length; itemIndex < itemsLen; itemIndex++)
					{
						MonsterNavigationNode each = items[itemIndex];
						string currentName = each.gameObject.name;
						MonsterNavigationNode.nodes[currentName] = each;
						if (currentName == name)
						{
							_node = each;
						}
					}
				}
			}
			return _node;
		}
		
		set
		{
			_node = value;
		}
	}
}
