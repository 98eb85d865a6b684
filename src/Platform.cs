/*
 * Base platform behaviour whose virtual hooks for pause, player contact, damage and safety do
 * nothing here, report it as never paused and always safe. On spawn, PlatformModel children may
 * get a random quarter turn about Y. On despawn that turn is undone, flag children go back to the
 * "Platform" pool or are detached, and the next-platform and next-enemy links are cleared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Platform : MonoBehaviour {

    public Transform nextPlatform;
    public Transform nextEnemy;
    public bool randomRotateY;

    /// <summary>
    /// A single rotation is stored for all PlatformModel children, and OnDespawned writes it back
    /// to each of them.
    /// </summary>
    Quaternion savedRotation = Quaternion.identity;

    public int seqNum;

    public virtual bool IsPaused { get {return false;}  }

    void Start () {
	}

	void Update () {
	
	}

	protected virtual void OnSpawned()
	{
		if( randomRotateY )
		{
			for(int i=0;i<transform.childCount;++i)
			{
				Transform child = transform.GetChild(i);
				if( child.tag == "PlatformModel" )
				{
					savedRotation = child.localRotation;
					// Range(0,4) on ints yields 0 to 3, so the model turns by 0, 90, 180 or 270
					// degrees.
					child.Rotate(Vector3.up,UnityEngine.Random.Range(0,4)*90.0f);
				}
			}
		}

	}

	protected virtual void OnDespawned()
	{

		// Flags are collected first because despawning or unparenting them inside the index loop
		// would shift the child list and skip entries.
		List<Transform> flagList = new List<Transform>();
		for(int i=0;i<transform.childCount;++i)
		{
			Transform child = transform.GetChild(i);
			if( child.CompareTag("FlagRecord") || child.CompareTag("FlagStep10") )
			{
				flagList.Add(child);
			}
		}

		foreach(Transform flag in flagList)
		{
			PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["Platform"];
			if( pool.IsSpawned(flag) )
			{
				pool.Despawn(flag);
			}
			else
			{
				flag.parent = null;
			}
		}
		flagList.Clear();

		nextPlatform = null;
		nextEnemy = null;


		if( randomRotateY )
		{
			for(int i=0;i<transform.childCount;++i)
			{
				Transform child = transform.GetChild(i);
				if( child.tag == "PlatformModel" )
				{
					child.localRotation = savedRotation;
				}
			}
		}
	}

	public virtual void Pause()
	{
	}

	public virtual void Resume()
	{
	}

	public virtual void OutOfOrder()
	{
	}

	public virtual void AlignToVCenter()
	{
		// Running tweens are stopped first so that this one-second linear move to y 0 is the only
		// one driving the object.
		iTween.Stop(gameObject);

		iTween.MoveTo(gameObject,iTween.Hash("y",0,"time",1.0f,"easetype", "linear"));
	}

	public virtual void OnPlayerStands()
	{
	}

	public virtual void OnPlayerLeaves()
	{
	}

	public virtual void ApplyDamage(GameObject obj)
	{
	}

	public virtual bool IsItSafeAt(float t)
	{
		return true;
	}
}
