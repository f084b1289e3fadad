/*
 * Trigger zone in the navigation graph that tracks whether the player and each monster stand
 * inside it. On entry an occupant is recorded at once, or once grounded if requireGrounded is set,
 * and a coroutine polls every 0.1 s until it leaves the zone outline or is destroyed. Static state
 * records the player's zones; playerFoundAt is updated only while the player is in exactly one
 * zone, and updating it calls GenerateNewHints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[System.Serializable]
public partial class MonsterNavigationNode : UnityEngine.MonoBehaviour
{
	
	/// <summary>
	/// Names of the zones the player counts as inside, shared by all nodes; a name is added at most
	/// once.
	/// </summary>
	[NonSerialized]
	public static List<string> playerCurrentlyIn = new List<string>();
	
	/// <summary>
	/// Maps GameObject name to node; it is filled by MonsterNavigationNeighbour.node and pruned in
	/// OnDestroy, and two nodes with the same name overwrite each other.
	/// </summary>
	[NonSerialized]
	public static Dictionary<string, MonsterNavigationNode> nodes = new Dictionary<string, MonsterNavigationNode>();
	
	[NonSerialized]
	public static string playerFoundAt;
	
	public List<MonsterNavigationNeighbour> neighbours;
	
	public Player player;
	
	public Boo.Lang.List<MonsterNavigator> monsters;
	
	public bool requireGrounded;
	
	private bool playerEnteredButNotYetGrounded;
	
	/// <summary>
	/// Parallel to monsters: entry i is true while monster i has entered but not yet landed, so
	/// both lists are pushed and removed at the same index.
	/// </summary>
	private Boo.Lang.List<bool> monsterEnteredButNotYetGrounded;
	
	/// <summary>
	/// Set while a CheckPlayer coroutine runs, so OnTriggerEnter starts at most one; the coroutine
	/// clears it when it ends.
	/// </summary>
	private bool runningPlayerCheck;
	
	private bool runningMonsterCheck;
	
	private UnityEngine.Vector2[] _localAreaVertices;
	
	public MonsterNavigationNode()
	{
		neighbours = new List<MonsterNavigationNeighbour>();
		monsters = new Boo.Lang.List<MonsterNavigator>();
		monsterEnteredButNotYetGrounded = new Boo.Lang.List<bool>();
	}
	
	public static void Reset()
	{
		playerFoundAt = string.Empty;
		playerCurrentlyIn.Clear();
		MonsterNavigator.GenerateNewHints();
	}
	
	/// <summary>
	/// Yields every neighbour unfiltered; reading node first resolves its name and may rebuild the
	/// nodes table.
	/// </summary>
	public IEnumerable<MonsterNavigationNeighbour> reachableNeighbours
	{
		get
		{
			List<MonsterNavigationNeighbour>.Enumerator enumerator = neighbours.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					MonsterNavigationNeighbour current = enumerator.Current;
					MonsterNavigationNode node = current.node;
					yield return current;
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}
	}
	
	/// <summary>
	/// Appends an edge to the given node; if one to that node exists, its follow and
	/// useJumpTriggers are copied and the earlier entry stays in the list.
	/// </summary>
	public void SetNeighbour(MonsterNavigationNode neighbour, MonsterNavigationDirection direction)
	{
		MonsterNavigationNeighbour oldN = neighbours.Find(delegate(MonsterNavigationNeighbour e)
		{
			return e.node == neighbour;
		});
		MonsterNavigationNeighbour neigh = new MonsterNavigationNeighbour();
		neigh.node = neighbour;
		neigh.name = neighbour.gameObject.name;
		neigh.direction = direction;
		if (oldN != null)
		{
			//If it already exists then take it's properties
			neigh.follow = oldN.follow;
			neigh.useJumpTriggers = oldN.useJumpTriggers;
		}
		neighbours.Add(neigh);
	}
	
	public void OnDrawGizmos()
	{
	}
	
	/// <summary>
	/// Unregisters this name, removes this node from each neighbour's edge list, then recomputes
	/// all hints.
	/// </summary>
	public void OnDestroy()
	{
		nodes.Remove(this.gameObject.name);
		{
			List<MonsterNavigationNeighbour>.Enumerator enumerator = neighbours.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					MonsterNavigationNeighbour current = enumerator.Current;
					MonsterNavigationNode node = current.node;
					if (node)
					{
						node.Disconnect(this);
					}
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		MonsterNavigator.GenerateNewHints();
	}
	
	public void Disconnect(MonsterNavigationNode node)
	{
		neighbours.RemoveAll(delegate(MonsterNavigationNeighbour e)
		{
			return e.node == node;
		});
	}
	
	/// <summary>
	/// Only when this is the sole zone held does it become playerFoundAt. Example: entering B while
	/// already in A gives a count of 2, so playerFoundAt stays A.
	/// </summary>
	public void PlayerEnterNode()
	{
		this.name = this.gameObject.name;
		if (!RuntimeServices.op_Member(this.name, playerCurrentlyIn))
		{
			playerCurrentlyIn.Add(this.name);
		}
		if (playerCurrentlyIn.Count == 1)
		{
			MonsterNavigationNode.playerFoundAt = this.name;
			MonsterNavigator.GenerateNewHints();
		}
	}
	
	/// <summary>
	/// If exactly one zone remains it becomes playerFoundAt; leaving the last zone keeps the
	/// previous value.
	/// </summary>
	public void PlayerLeaveNode()
	{
		this.name = this.gameObject.name;
		playerCurrentlyIn.Remove(this.name);
		int count = playerCurrentlyIn.Count;
		if (count == 1)
		{
			MonsterNavigationNode.playerFoundAt = playerCurrentlyIn[0];
			MonsterNavigator.GenerateNewHints();
		}
	}
	
	public UnityEngine.Vector2[] localAreaVertices
	{
		get
		{
			if (_localAreaVertices == null)
			{
				_localAreaVertices = MathOfPlanes.GetVertsFromBox(this);
			}
			return _localAreaVertices;
		}
	}
	
	/// <summary>
	/// A pending player enters once grounded and still leaves if destroyed; an entered player
	/// leaves when destroyed or when its box stops overlapping the zone outline, which ends the
	/// loop.
	/// </summary>
	public IEnumerator CheckPlayer()
	{
		runningPlayerCheck = true;
		while (runningPlayerCheck)
		{
			{
				if (playerEnteredButNotYetGrounded)
				{
					if (player)
					{
						if (player.Grounded())
						{
							PlayerEnterNode();
							playerEnteredButNotYetGrounded = false;
						}
					}
					else
					{
						PlayerLeaveNode();
						runningPlayerCheck = false;
						playerEnteredButNotYetGrounded = false;
					}
				}
				else
				{
					bool escaped = false;
					bool dead = false;
					if (!player)
					{
						dead = true;
					}
					else
					{
						if (!MathOfIntersection.HasIntersection(localAreaVertices, OtherToLocal.Transformed(player.transform, this.transform, player.verts)))
						{
							escaped = true;
						}
					}
					if (dead || escaped)
					{
						PlayerLeaveNode();
						runningPlayerCheck = false;
					}
				}
				if (runningPlayerCheck)
				{
					yield return new UnityEngine.WaitForSeconds(0.1f);
				}
			}
		}
	}
	
	/// <summary>
	/// Index i advances only when the entry stays, since RemoveAt(i) shifts the next monster into
	/// slot i; the loop stops once the list is empty.
	/// </summary>
	public IEnumerator CheckMonsters()
	{
		runningMonsterCheck = true;
		while (runningMonsterCheck)
		{
			{
				int i = 0;
				while (i < monsters.Count)
				{
					{
						MonsterNavigator monster = monsters[i];
						if (monsterEnteredButNotYetGrounded[i])
						{
							if (monster)
							{
								if (monster.Grounded())
								{
									monster.EnterNode(this);
									monsterEnteredButNotYetGrounded[i] = false;
								}
								i = i + 1;
							}
							else
							{
								// A destroyed pending monster never entered, so it is dropped
								// without LeaveNode.
								monsters.RemoveAt(i);
								monsterEnteredButNotYetGrounded.RemoveAt(i);
								runningMonsterCheck = !(monsters.Count == 0);
							}
						}
						else
						{
							bool escaped = false;
							bool dead = false;
							if (!monster)
							{
								dead = true;
							}
							else
							{
								if (!MathOfIntersection.HasIntersection(localAreaVertices, OtherToLocal.Transformed(monster.transform, this.transform, monster.verts)))
								{
									escaped = true;
								}
							}
							if (dead || escaped)
							{
								monsters.RemoveAt(i);
								monsterEnteredButNotYetGrounded.RemoveAt(i);
								runningMonsterCheck = !(monsters.Count == 0);
								if (monster)
								{
									monster.LeaveNode(this);
								}
							}
							else
							{
								i = i + 1;
							}
						}
					}
				}
				if (runningMonsterCheck)
				{
					yield return new UnityEngine.WaitForSeconds(0.1f);
				}
			}
		}
	}
	
	/// <summary>
	/// A MonsterNavigator is looked up only when the collider has no Player, and one already listed
	/// is ignored.
	/// </summary>
	public void OnTriggerEnter(UnityEngine.Collider collider)
	{
		Player player = (Player)collider.GetComponent(typeof(Player));
		if (player)
		{
			this.player = player;
			// With requireGrounded an airborne player is only marked pending; CheckPlayer enters
			// the node once it lands.
			if (this.requireGrounded && !this.player.Grounded())
			{
				playerEnteredButNotYetGrounded = true;
			}
			else
			{
				PlayerEnterNode();
			}
			if (!runningPlayerCheck)
			{
				StartCoroutine(CheckPlayer());
			}
		}
		MonsterNavigator monster = null;
		if (!player)
		{
			monster = (MonsterNavigator)collider.GetComponent(typeof(MonsterNavigator));
		}
		if (monster && Boo.Lang.Runtime.RuntimeServices.op_NotMember(monster, monsters))
		{
			monsters.Push(monster);
			if (this.requireGrounded && !monster.Grounded())
			{
				monsterEnteredButNotYetGrounded.Push(true);
			}
			else
			{
				monster.EnterNode(this);
				monsterEnteredButNotYetGrounded.Push(false);
			}
			if (!this.runningMonsterCheck)
			{
				this.StartCoroutine(CheckMonsters());
			}
		}
	}
}
