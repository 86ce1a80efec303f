/*
 * Tracks a health value from 0 to MaxHealth and reports changes. Changes go out through C# events,
 * through inspector UnityEvents that carry health as a fraction, and through a text label. When
 * health reaches zero it raises the death events and plays the death feedbacks.
 */
using System;
using MoreMountains.Feedbacks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HealthComponent : MonoBehaviour
{
    public float MaxHealth = 100;
    public float CurrentHealth = 100;

    public TextMeshProUGUI HealthText;

    public MMF_Player OnDamageFeedback;
    public MMF_Player OnDeathFeedback;

    public UnityEvent<float> OnHealthChange;
    public UnityEvent OnDeathEvent;

    public event System.Action OnDeath;
    public event System.Action<float> OnDamageTaken;

    void Awake()
    {
        // Any health value set in the inspector is replaced here by MaxHealth.
        CurrentHealth = MaxHealth;
        HealthText.text = $"{CurrentHealth}";
    }

    public void TakeDamage(float damage)
    {
        // A hit taken at zero health is ignored, so death fires only once.
        if (CurrentHealth <= 0)
            return;
        CurrentHealth -= damage;
        // The result is kept in range. For example, 3 health minus 5 damage gives -2, which is
        // clamped to 0. Negative damage heals, but never above MaxHealth.
        CurrentHealth = Mathf.Clamp(CurrentHealth, 0, MaxHealth);
        OnDamageTaken?.Invoke(damage);
        OnHealthChange?.Invoke(CurrentHealth / MaxHealth);
        // The "0.#" format shows at most one decimal place, so 42.25 displays as "42.3".
        HealthText.text = $"{CurrentHealth:0.#}";
        
        
        if (CurrentHealth <= 0)
        {
            Death();
        }
        else
        {
            if (OnDamageFeedback != null)
                OnDamageFeedback.PlayFeedbacks();
        }
    }
    
    public void SetHealth(float health)
    {
        // Unlike TakeDamage, this does not refresh HealthText or raise death events, even when the
        // value is clamped to 0.
        CurrentHealth = Mathf.Clamp(health, 0, MaxHealth);
        OnHealthChange?.Invoke(CurrentHealth / MaxHealth);
    }

    void Death()
    {
        OnDeath?.Invoke();
        OnDeathEvent?.Invoke();
        if (OnDeathFeedback != null)
            OnDeathFeedback.PlayFeedbacks();
    }
}
