/*
 * Kill zone below the screen. A player body entering it dies once, and if DieOnce reports that
 * death, the GameManager ends the game as a fall. An enemy body's parent goes back to the Enemy
 * pool when it came from there, otherwise it is only deactivated.
 */
using System.Security.Cryptography;
using UnityEngine;
using PathologicalGames;

public class BoundaryBottom : MonoBehaviour 
{	
    private GameObject goGameManager;

	void Awake()
	{
        goGameManager = GameObject.Find("GameManager");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PlayerBody")
        {
            Player player = other.transform.parent.GetComponent<Player>();
            if (player.DieOnce(GameManager.GameOverState.FallDown) == true)
            {
                GameManager gm = goGameManager.GetComponent<GameManager>();
                gm.GameOver(GameManager.GameOverState.FallDown);
            }
        }
        else if (other.gameObject.tag == "EnemyBody")
        {
            // spawned enemy인지 판단
            SpawnPool pool = PoolManager.Pools["Enemy"];
            // Enemy bodies are child colliders, so the parent is the object the pool tracks.
            if (pool.IsSpawned(other.transform.parent))
            {
                pool.Despawn(other.transform.parent, null);
            }
            else
            {
                Enemy enemy = other.transform.parent.GetComponent<Enemy>();
                if (enemy != null)
                {
                    enemy.gameObject.SetActive(false);
                }
            }
        }
    }
}
