/*
 * Runs one fight against an enemy. It starts the first time any collider enters this object's
 * trigger. Once started, the enemy hits the player every EnemyCooldown seconds. Damage the player
 * sends through KeyboardTaskGiver is applied to EnemyHealth. The enemy's death ends the fight as
 * won and removes this component. The player's death, which is subscribed once a coroutine finds
 * the player's health component, ends it as lost. Setting up the fight sets the keyboard rows and
 * the task timing on the two keyboard singletons.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Its event functions run after those of scripts with lower order values, such as the key detector
/// at -10.
/// </summary>
[DefaultExecutionOrder(100)]
public class EncounterManager : MonoBehaviour
{
    public int KeysToGive = 3;
    public float MinComboDuration = 4;
    public float MaxComboDuration = 8;
    public bool UseMidRow = true;
    public bool UseTopRow;
    public bool UseBottomRow;

    public float EnemyDamage = 5;
    public float EnemyCooldown = 5;

    /// <summary>
    /// Counts down in seconds once the encounter starts. For example, with EnemyCooldown 5 the
    /// enemy attacks about every 5 seconds.
    /// </summary>
    private float AttackCooldown = 5f;

    private bool EncounterStarted = false;

    public HealthComponent EnemyHealth;
    public PlayerHealthComponent PlayerHealth;

    public MMF_Player OnAttackFeedback;

    private void Start()
    {
        // The player's health component may not have registered itself yet, so it is polled until
        // it appears.
        StartCoroutine(PlayerFinder());
        AttackCooldown = EnemyCooldown;
    }

    private void OnEnable()
    {
        EnemyHealth.OnDeath += EncounterWon;
    }

    private void OnDisable()
    {
        EnemyHealth.OnDeath -= EncounterWon;
        PlayerHealth.OnDeath -= EncounterLost;
        
        KeyboardTaskGiver.Instance.OnDamageSent -= OnPlayerDamageDealt;
    }

    private void Update()
    {
        if (!EncounterStarted)
            return;

        AttackCooldown -= Time.deltaTime;
        if (AttackCooldown <= 0)
        {
            Attack();
            AttackCooldown = EnemyCooldown;
        }
    }

    void Attack()
    {
        PlayerHealth.TakeDamage(EnemyDamage);
        OnAttackFeedback.PlayFeedbacks();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Any collider entering the trigger starts the encounter, but only once.
        if (!EncounterStarted)
            StartEncounter();
    }

    void StartEncounter()
    {
        PlayerHealth.SetHealth(PlayerHealth.MaxHealth);
        MovePlayer.Player.state = MovementPlayerState.Idle;
        // The damage handler is subscribed before the task giver is started, so no damage sent
        // during setup is lost.
        KeyboardTaskGiver.Instance.OnDamageSent += OnPlayerDamageDealt;
        KeyboardTaskGiver.Instance.StartEncounter();
        EncounterStarted = true;
        // Only the three letter rows are set here. The number row keeps its current setting.
        KeyboardKeyDetector.Instance.SetupKeyboardLayout(UseTopRow, UseMidRow, UseBottomRow);
        KeyboardTaskGiver.Instance.SetupTaskGiver(MinComboDuration, MaxComboDuration, KeysToGive);
    }

    void OnPlayerDamageDealt(float damage)
    {
        EnemyHealth.TakeDamage(damage);
    }

    [Button]
    public void EncounterWon()
    {
        MovePlayer.Player.state = MovementPlayerState.Moving;
        PlayerHealth.SetHealth(PlayerHealth.MaxHealth);
        Debug.Log("Encounter WON");
        KeyboardTaskGiver.Instance.EndEncounter();
        // Only this component is destroyed. Its OnDisable removes the event subscriptions, so this
        // encounter does not react to later damage or deaths.
        Destroy(this);
    }

    [Button]
    public void EncounterLost()
    {
        KeyboardTaskGiver.Instance.EndEncounter();
        WinLoseManager.Instance.Lose();
        Debug.Log("Encounter LOST");
    }

    IEnumerator PlayerFinder()
    {
        while (PlayerHealth == null)
        {
            PlayerHealth = PlayerHealthComponent.Player;
            yield return null;
        }

        // The subscription is made here, not in OnEnable, because the player's health may still be
        // unassigned when OnEnable runs.
        PlayerHealth.OnDeath += EncounterLost;
    }
}
