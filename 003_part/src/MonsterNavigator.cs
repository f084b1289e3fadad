/*
 * Gives each monster a movement hint toward the player by searching the navigation graph from the
 * zone it stands in. Navigation nodes call EnterNode and LeaveNode as the monster moves, and the
 * navigator keeps those zones, picks currentNode and runs GenerateHint, whose result goes to the
 * listener set by Listen. A static list of live navigators lets GenerateNewHints recompute every
 * monster's hint. Listen must be called before Grounded, which forwards to the listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[System.Serializable]
public partial class MonsterNavigator : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Every awake navigator, added in Awake and removed in OnDestroy.
	/// </summary>
	[NonSerialized]
	private static List<MonsterNavigator> navigators = new List<MonsterNavigator>();
	
	private UnityEngine.Vector2[] _verts;
	
	private IMonsterNavigatorListener listener;
	
	/// <summary>
	/// Zones this monster is inside, in entry order; LeaveNode takes the first one as the new
	/// currentNode.
	/// </summary>
	private List<MonsterNavigationNode> nodes;
	
	private MonsterNavigationNode currentNode;
	
	public MonsterNavigator()
	{
		nodes = new List<MonsterNavigationNode>();
	}
	
	/// <summary>
	/// Local box corners of the BoxCollider, cached on first use; without a collider the unit
	/// square.
	/// </summary>
	public UnityEngine.Vector2[] verts
	{
		get
		{
			if (_verts == null)
			{
				UnityEngine.BoxCollider col = (UnityEngine.BoxCollider)this.GetComponent(typeof(UnityEngine.BoxCollider));
				if (col)
				{
					float halfSize_x = col.size.x * 0.5f;
					float halfSize_y = col.size.y * 0.5f;
					float center_x = col.center.x;
					float center_y = col.center.y;
					// Corner order is bottom-left, top-left, top-right, bottom-right. Example:
					// size (2,4) and center (0,1) give (-1,-1), (-1,3), (1,3), (1,-1).
					_verts = new UnityEngine.Vector2[]{new UnityEngine.Vector2(center_x - halfSize_x, center_y - halfSize_y), new UnityEngine.Vector2(center_x - halfSize_x, center_y + halfSize_y), new UnityEngine.Vector2(center_x + halfSize_x, center_y + halfSize_y), new UnityEngine.Vector2(center_x + halfSize_x, center_y - halfSize_y)};
				}
				else
				{
					_verts = new UnityEngine.Vector2[]{new UnityEngine.Vector2(-0.5f, -0.5f), new UnityEngine.Vector2(-0.5f, 0.5f), new UnityEngine.Vector2(0.5f, 0.5f), new UnityEngine.Vector2(0.5f, -0.5f)};
				}
			}
			return _verts;
		}
	}
	
	public void Awake()
	{
		navigators.Add(this);
	}
	
	public void OnDestroy()
	{
		navigators.Remove(this);
	}
	
	public bool Grounded()
	{
		return listener.Grounded();
	}
	
	public void Listen(IMonsterNavigatorListener l)
	{
		listener = l;
	}
	
	/// <summary>
	/// Only the first zone entered sets currentNode and triggers a hint; further overlapping zones
	/// are just recorded.
	/// </summary>
	public void EnterNode(MonsterNavigationNode node)
	{
		nodes.Add(node);
		if (this.nodes.Count == 1)
		{
			currentNode = node;
			GenerateHint();
		}
	}
	
	/// <summary>
	/// Dropping to one zone, or leaving currentNode's zone, switches currentNode to the first zone
	/// still held and recomputes; dropping to zero leaves the monster without hints.
	/// </summary>
	public void LeaveNode(MonsterNavigationNode node)
	{
		nodes.Remove(node);
		int count = nodes.Count;
		if (count == 0)
		{
			// No hint is sent here, so the listener keeps the last one it received.
			currentNode = null;
		}
		else
		{
			if (count == 1 || node == currentNode)
			{
				currentNode = nodes[0];
				GenerateHint();
			}
		}
	}
	
	/// <summary>
	/// Destroyed navigators still in the list are skipped by the Unity object check.
	/// </summary>
	public static void GenerateNewHints()
	{
		List<MonsterNavigator>.Enumerator enumerator = navigators.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				MonsterNavigator current = enumerator.Current;
				if (current)
				{
					current.GenerateHint();
				}
			}
		}
		finally
		{
			((IDisposable)enumerator).Dispose();
		}
	}
	
	/// <summary>
	/// Left edges give Left, or LeftRun without jump triggers; any other direction gives Right or
	/// RightRun the same way.
	/// </summary>
	private static MonsterNavigationHint NavigationHint(MonsterNavigationNeighbour neighbour)
	{
		if (neighbour.direction == MonsterNavigationDirection.Left)
		{
			if (neighbour.useJumpTriggers)
			{
				return MonsterNavigationHint.Left;
			}
			else
			{
				return MonsterNavigationHint.LeftRun;
			}
		}
		else
		{
			if (neighbour.useJumpTriggers)
			{
				return MonsterNavigationHint.Right;
			}
			else
			{
				return MonsterNavigationHint.RightRun;
			}
		}
	}
	
	/// <summary>
	/// Breadth-first search from currentNode's neighbours, up to 30 levels; each queue entry
	/// carries the hint of its path's first edge, so the first entry reaching playerFoundAt decides
	/// the hint, and None is sent if none does.
	/// </summary>
	private void GenerateHint()
	{
		if (!currentNode)
		{
			return;
		}
		// Standing in the player's zone gives InRange without searching.
		if (this.currentNode.gameObject.name == MonsterNavigationNode.playerFoundAt)
		{
			this.SendHint(MonsterNavigationHint.InRange);
		}
		else
		{
			// known holds nodes queued from the second level on; first-level nodes and currentNode
			// are not in it, so they can be queued again later.
			Boo.Lang.List known = new Boo.Lang.List();
			List<MonsterNavigationPathNode> queue = new List<MonsterNavigationPathNode>();
			{
				IEnumerator<MonsterNavigationNeighbour> enumerator = this.currentNode.reachableNeighbours.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						MonsterNavigationNeighbour n = enumerator.Current;
						MonsterNavigationNode node = n.node;
						if (node)
						{
							queue.Add(new MonsterNavigationPathNode(n, NavigationHint(n)));
						}
					}
				}
				finally
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			// Each pass handles one level: the queue is copied, cleared and refilled with the next
			// level. Example: a player zone two edges away is found on the pass with i = 1, with
			// the hint of the first edge taken.
			int depth = 30;
			for (int i = 0; i < depth; i++)
			{
				if (queue.Count == 0)
				{
					break;
				}
				List<MonsterNavigationPathNode> shifted = new List<MonsterNavigationPathNode>(queue);
				queue.Clear();
				{
					List<MonsterNavigationPathNode>.Enumerator levelEnumerator = shifted.GetEnumerator();
					try
					{
						while (levelEnumerator.MoveNext())
						{
							MonsterNavigationPathNode pNode = levelEnumerator.Current;
							MonsterNavigationNode neighbor = pNode.neighbour.node;
							// Ties go to the earliest queued entry, so neighbour list order
							// decides between equally short paths.
							if (neighbor && neighbor.gameObject.name == MonsterNavigationNode.playerFoundAt)
							{
								this.SendHint(pNode.hint);
								return;
							}
							if (neighbor)
							{
								{
									IEnumerator<MonsterNavigationNeighbour> neighbourEnumerator = neighbor.reachableNeighbours.GetEnumerator();
									try
									{
										while (neighbourEnumerator.MoveNext())
										{
											MonsterNavigationNeighbour n = neighbourEnumerator.Current;
											MonsterNavigationNode node = n.node;
											if (node && !RuntimeServices.op_Member(node, known))
											{
												known.Add(node);
												queue.Add(new MonsterNavigationPathNode(n, pNode.hint));
											}
										}
									}
									finally
									{
										((IDisposable)neighbourEnumerator).Dispose();
									}
								}
							}
						}
					}
					finally
					{
						((IDisposable)levelEnumerator).Dispose();
					}
				}
			}
			this.SendHint(MonsterNavigationHint.None);
		}
	}
	
	/// <summary>
	/// Without a listener the hint is dropped.
	/// </summary>
	private void SendHint(MonsterNavigationHint hint)
	{
		if (this.listener != null)
		{
			this.listener.OnNewHint(hint);
		}
	}
}
