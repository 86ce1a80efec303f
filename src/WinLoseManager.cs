/*
 * Raises the win or lose events wired in the inspector, reached through a static Instance that is
 * set on Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class WinLoseManager : MonoBehaviour
{
    public static WinLoseManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public UnityEvent OnWinEvents;
    public UnityEvent OnLoseEvents;


    public void Lose()
    {
        OnLoseEvents?.Invoke();
    }
    
    public void Win()
    {
        OnWinEvents?.Invoke();
    }
}
