/*
 * Shows a charge particle aura on a shop player when a level-up time for that player is stored and
 * still recent. Start calls IsLeveledUp once. IsLeveledUp also deletes the stored key when it has
 * expired, and only a valid key leads to the aura being spawned from a pooled effect.
 */
using UnityEngine;
using System;
using PathologicalGames;

public class PlayerInShop : MonoBehaviour
{
    private Transform trnLevelUpAura;

    public string playerName = string.Empty;
	public string bufEffectName = string.Empty;

    // Use this for initialization
    void Start ()
    {
        if (IsLeveledUp())
        {
            AttachLevelUpAura();
        }
    }

    private void AttachLevelUpAura()
    {
        SpawnPool pool = null;
        // The "Effects" pool is used when present, otherwise the "ShopEffects" pool.
        if (PoolManager.Pools.ContainsKey("Effects"))
        {
            pool = PoolManager.Pools["Effects"];
        }
        else if (PoolManager.Pools.ContainsKey("ShopEffects"))
        {
            pool = PoolManager.Pools["ShopEffects"];
        }

        // The aura is parented to this object and reset to its local origin, so it follows the
        // player.
        trnLevelUpAura = pool.Spawn("ChargeEff", transform);
        trnLevelUpAura.localPosition = Vector3.zero;
        trnLevelUpAura.rotation = Quaternion.identity;
        trnLevelUpAura.localScale = Vector3.one;
        ParticleSystem aura = trnLevelUpAura.GetComponent<ParticleSystem>();
        aura.playbackSpeed = 0.2f;
        aura.Play();
    }

    public bool IsLeveledUp()
    {
        string strLevelUpKey = Utils.GetPlayerLevelUpKey(playerName);

        if (CryptoPlayerPrefs.HasKey(strLevelUpKey))
        {
            int levelupTime = CryptoPlayerPrefs.GetInt(strLevelUpKey);
            int currentTime = Utils.GetSecondsSince20150613();

            // 5:59:59.999 is 21599.999 seconds, truncated to 21599, so the level-up lasts just
            // under six hours.
            TimeSpan validTimeSpan = new System.TimeSpan(0, 5, 59, 59, 999);
            int validTime = (int)validTimeSpan.TotalSeconds;

            if (currentTime < levelupTime)
            {
                return false;   // 시계가 조작된 경우
            }

            if (currentTime - levelupTime >= validTime)
            {
                // Removing the expired key makes later checks take the missing-key branch
                // directly.
                CryptoPlayerPrefs.DeleteKey(strLevelUpKey);
                return false;
            }

            return true;
        }
        else
        {
            return false;
        }
    }
}
