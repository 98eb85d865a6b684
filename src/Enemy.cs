using UnityEngine;

/// <summary>
/// Base of the enemies in the "Enemy" pool; dying despawns it there (Character.Die).
/// </summary>
public class Enemy : Character {
}
