/*
 * Clears whatever scrolls past the left edge. In single play, platforms are despawned from the
 * Platform pool; in network play, the game manager is asked instead, with the local player's
 * instance ID. A player body entering it triggers a scroll-out game over through DieOnce. Enemies
 * are despawned or deactivated, and coins and items return to the Platform pool only if that pool
 * spawned them.
 */
using System.Security.Cryptography;
using UnityEngine;
using PathologicalGames;

public class BoundaryLeft : MonoBehaviour 
{
    private GameObject goGameManager;

	void Awake()
	{
        goGameManager = GameObject.Find("GameManager");
    }

	void OnTriggerEnter(Collider other)
	{
        // Logs every entry, including tags that are not handled below.
        Debug.Log("OnTriggerEnter: " + this.gameObject.name + " " + other.gameObject.name);

        // Platform and PlatformSteel are both handled as platforms.
        if (other.gameObject.tag == "Platform" || other.gameObject.tag == "PlatformSteel")
        {
            if (Global.bNetworkPlayer == false)
            {
                SpawnPool pool = PoolManager.Pools["Platform"];
                if (pool.IsSpawned(other.gameObject.transform) == true)
                {
                    pool.Despawn(other.gameObject.transform);
                }
            }
            else
            {
                Global.gameManager.CmdPlatformIsScrolledOut(Global.player.GetInstanceID(), other.gameObject);
            }
        }
        else if (other.gameObject.tag == "PlayerBody")
        {
            Player player = other.transform.parent.GetComponent<Player>();
            if (player.DieOnce(GameManager.GameOverState.ScrollOut) == true)
            {
                GameManager gm = goGameManager.GetComponent<GameManager>();
                gm.GameOver(GameManager.GameOverState.ScrollOut);
            }
        }
        else if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "EnemyBody")
        {
            // spawned enemy인지 판단
            SpawnPool enemyPool = PoolManager.Pools["Enemy"];
            // An enemy's body is a child of the enemy, so, as in BoundaryBottom, its parent is
            // despawned.
            Transform trnEnemy = other.gameObject.tag == "EnemyBody" ? other.transform.parent : other.transform;
            if (enemyPool.IsSpawned(trnEnemy) == true)
            {
                enemyPool.Despawn(trnEnemy);
            }
            else
            {
                trnEnemy.gameObject.SetActive(false);
            }
        }
        else if (other.gameObject.tag == "Coin" || other.gameObject.tag == "Item")
        {
            SpawnPool itemBoxPool = PoolManager.Pools["Platform"];
            if (itemBoxPool.IsSpawned(other.gameObject.transform) == true)
            {
                itemBoxPool.Despawn(other.gameObject.transform);
            }
        }
    }
}
