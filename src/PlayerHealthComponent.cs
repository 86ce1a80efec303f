/*
 * Registers this health component in a static field on Awake, so encounters can find the player's
 * health.
 */
using UnityEngine;

public class PlayerHealthComponent : HealthComponent
{
    public static PlayerHealthComponent Player;

    private void Awake()
    {
        Player = this;
    }
}
