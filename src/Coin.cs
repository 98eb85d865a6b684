/*
 * Collectible coin that spins in place, pays its value to the player through the game manager and
 * logs the pickup to analytics. When it disappears it shows a floating "+value" message taken from
 * the "Effects" pool.
 */
using UnityEngine;
using System;

public class Coin : Item
{
    public int value = 1;
    public override String itemName
    {
        get
        {
            return _itemName;
        }
    }

    public String _itemName = String.Empty;

    void Awake()
    {
        // itemName is the name sent to analytics on pickup, so an unset name is reported as an
        // error.
        if (itemName == String.Empty)
        {
            Debug.LogError("Please set itemName of " + this.name);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // 360/10 degrees per second, so one full turn every 10 seconds.
        gameObject.transform.Rotate(new Vector3(0, 1, 0), Time.deltaTime * (360f / 10f));
    }

    protected override void OnSpawned()
    {
        // Pooled coins keep their old spin, so each spawn resets the rotation.
        transform.rotation = Quaternion.identity;
        base.OnSpawned();
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
    }

    public override void RewardToPlayer(Player player)
    {
        Global.gameManager.GetCoin(player, value);
        GameAnalytics.SendGetItem(itemName, Global.gameManagerLocal.distanceScore);
    }

    public override void Disappear()
    {
        PutMessage();
        base.Disappear();
    }

    private void PutMessage()
    {
        PathologicalGames.SpawnPool spawnPool = PathologicalGames.PoolManager.Pools["Effects"];
        Transform clone = spawnPool.Spawn("HUDMessage3D");
        clone.position = transform.position + Vector3.up * 0.5f;
        HUDMessage3D hudMessage = clone.GetComponent<HUDMessage3D>();
        hudMessage.str = "+" + value.ToString();
        hudMessage.Init("HUDMessageCoin");

        // The message returns to the pool after 5 seconds.
        spawnPool.Despawn(clone, 5f);
    }
}
