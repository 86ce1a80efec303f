/*
 * Moves the player forward at a fixed speed while in the Moving state and plays idle feedback
 * while Idle. Encounters switch it through the static Player reference.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class MovePlayer : MonoBehaviour
{
    /// <summary>
    /// Holds whichever instance ran Awake last.
    /// </summary>
    public static MovePlayer Player;
    public MovementPlayerState state;
    public float MovementSpeed = 2;
    public MMF_Player IdleFeedback;
    public MMF_Player MovementFeedback;

    private void Awake()
    {
        Player = this;
    }

    void Update()
    {
        // In both states the matching feedback is started again every frame.
        switch (state)
        {
            case MovementPlayerState.Idle:
                Idle();
                break;
            case MovementPlayerState.Moving:
                Move();
                break;
        }
    }

    public void StartMoving()
    {
        state = MovementPlayerState.Moving;
    }
    
    public void Move()
    {
        // Translate defaults to local space, so the local forward axis moves the player the way it
        // faces.
        transform.Translate(MovementSpeed * Time.deltaTime * Vector3.forward);
        MovementFeedback.PlayFeedbacks();
    }

    public void Idle()
    {
        IdleFeedback.PlayFeedbacks();
    }
}
