/*
 * Pairs a neighbour edge with the hint of the first step on its path, as one queue entry in
 * MonsterNavigator's breadth-first search.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class MonsterNavigationPathNode
{
	public MonsterNavigationNeighbour neighbour;
	public MonsterNavigationHint hint;
	
	public MonsterNavigationPathNode(MonsterNavigationNeighbour n, MonsterNavigationHint h)
	{
		neighbour = n;
		hint = h;
	}
}
