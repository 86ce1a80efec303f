/*
 * Ties one keyboard key to the feedbacks played when it is pressed or selected.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.InputSystem;

public class KeyVisualizer : MonoBehaviour
{
    public Key AssociatedKey;
    public MMF_Player OnPressFeedback;
    public MMF_Player OnSelectFeedback;
}
