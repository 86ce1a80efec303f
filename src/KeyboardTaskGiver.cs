/*
 * Runs the typing tasks. Each task is a set of distinct keys drawn from the detector's active
 * keys. Correct presses raise a key combo, and each finished task raises a task combo that
 * multiplies damage and shortens the timer. Enter sends the damage through OnDamageSent and starts
 * over. A wrong non-ignored key, a failed task or the timer running out resets both combos. Key
 * presses arrive through the detector's OnKeyDown event. The encounter manager calls
 * StartEncounter and SetupTaskGiver to begin and EndEncounter to stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class KeyboardTaskGiver : MonoBehaviour
{
    public static KeyboardTaskGiver Instance;
    public int KeysToGive = 2;
    public float MaxTaskDuration = 8;
    public float MinTaskDuration = 4;
    /// <summary>
    /// Null outside an encounter. While it is null, key presses are ignored.
    /// </summary>
    public KeyboardTask CurrentTask;
    public bool InEncounter = false;
    /// <summary>
    /// Counts correct keys since the last reset or submit.
    /// </summary>
    public int CurrentKeyCombo = 0;
    /// <summary>
    /// Counts tasks finished since the last reset or submit.
    /// </summary>
    public int CurrentTaskCombo = 0;
    public Image TimerImage;
    private float TaskDurationCounter;
    private float CurrentMaxDuration;
    public Image FaceImage;
    public List<Sprite> Faces;
    public TextMeshProUGUI ComboText;
    public TextMeshProUGUI DamageText;
    
    public MMF_Player OnDamageSubmitFeedback;
    public MMF_Player OnEncounterStart;
    public MMF_Player OnCorrectKeyPress;
    public MMF_Player OnWrongKeyPress;
    public MMF_Player OnTaskSuccess;
    public MMF_Player OnTaskFail;

    public event System.Action<float> OnDamageSent;

    /// <summary>
    /// Damage grows 20% per finished task. For example, 6 correct keys with 2 tasks finished give 6
    /// × 1.4 = 8.4.
    /// </summary>
    public float DamageDealt => CurrentKeyCombo * (1 + CurrentTaskCombo * 0.2f);

    void OnEnable()
    {
        // Relies on the detector's Instance already being set, which its earlier execution order
        // ensures.
        KeyboardKeyDetector.Instance.OnKeyDown += UpdateTask;
    }

    void OnDisable()
    {
        KeyboardKeyDetector.Instance.OnKeyDown -= UpdateTask;
    }

    void Awake()
    {
        Instance = this;
        CurrentTask = null;
        SetTaskDuration();
    }

    void Update()
    {
        TimerImage.fillAmount = TaskDurationCounter / CurrentMaxDuration;
        ComboText.text = $"x{1 + CurrentTaskCombo * 0.2f}";
        DamageText.text = $"{DamageDealt}";
        
        // The timer runs only after some progress, so an untouched task with both combos at zero
        // never expires.
        if (CurrentKeyCombo != 0 || CurrentTaskCombo != 0)
        {
            TaskDurationCounter -= Time.deltaTime;
            if (TaskDurationCounter <= 0)
            {
                ResetCombo();
                Debug.Log("Current Counter: " + TaskDurationCounter);
            }
        }
    }

    public void SetupTaskGiver(float minDuration, float maxDuration, int keysToGive = 2)
    {
        MinTaskDuration = minDuration;
        MaxTaskDuration = maxDuration;
        KeysToGive = keysToGive;
        GiveNewTask();
    }

    void SetTaskDuration()
    {
        // The duration falls from MaxTaskDuration to MinTaskDuration over 5 finished tasks. For
        // example, with 8 and 4, a task combo of 2 gives 8 − 0.4 × 4 = 6.4 seconds. Lerp clamps,
        // so 5 or more tasks give 4 seconds.
        TaskDurationCounter = Mathf.Lerp(MaxTaskDuration, MinTaskDuration, CurrentTaskCombo/5f);
        CurrentMaxDuration = TaskDurationCounter;
    }
    
    [Button]
    public void GiveNewTask()
    {
        // The active list is refreshed first, so a changed layout is used for the new task.
        KeyboardKeyDetector.Instance.UpdateActiveKeysList();
        CurrentTask = new KeyboardTask(KeysToGive, KeyboardKeyDetector.Instance.ActiveKeysList);
        SetTaskDuration();
    }

    public void UpdateTask(KeyControl pressedKey)
    {
        if (CurrentTask == null || CurrentTask.TaskKeys == null)
            return;

        if (!InEncounter)
            return;
        
        // Damage is sent before ResetCombo zeroes the combos. Enter is an ignored key, so it
        // reaches no further reset below.
        if (pressedKey == Keyboard.current.enterKey)
        {
            // Send combo multiplied by all
            FaceImage.sprite = Faces[0];
            OnDamageSent?.Invoke(DamageDealt);
            OnDamageSubmitFeedback.PlayFeedbacks();
            EndTask();
            GiveNewTask();
            ResetCombo();
            SetTaskDuration();
        }

        // Space ends the task early. If keys are left, EndTask resets the combo; otherwise the
        // task counts as done.
        if (pressedKey == Keyboard.current.spaceKey)
        {
            IncreaseCombo();
        }

        var visualizer = KeyboardKeyDetector.Instance.GetKeyVisualizer(pressedKey.keyCode);
        if (visualizer != null)
        {
            visualizer.OnPressFeedback.PlayFeedbacks();
        }
        
        if (CurrentTask != null && CurrentTask.TaskKeys != null && CurrentTask.TaskKeys.Contains(pressedKey))
        {
            CurrentTask.TaskKeys.Remove(pressedKey);
            if (visualizer != null)
                visualizer.OnSelectFeedback.PlayFeedbacksBottomToTop();
            MMF_MMSoundManagerSound soundFeedback = OnCorrectKeyPress.GetFeedbackOfType<MMF_MMSoundManagerSound>();
            
            // The correct-key sound is picked by task combo, capped at the last clip in the list.
            soundFeedback.SetSequentialIndex(Mathf.Clamp(CurrentTaskCombo, 0, soundFeedback.RandomSfx.Length-1));
            
            CurrentKeyCombo++;
            OnCorrectKeyPress.PlayFeedbacks();
            // Removing the last key completes the task and moves straight on to a new one.
            if (CurrentTask.TaskKeys.Count <= 0)
            {
                IncreaseCombo();
            }
            
            Debug.Log("<color=green> Correct KEY!<>");
            return;
        }
        
        // if its not an ignored key already pressed key, then it should reset combo
        if (!KeyboardKeyDetector.IGNORED_KEYS.Contains(pressedKey))
        {
            ResetCombo();
        }
    }

    void IncreaseCombo()
    {
        // The face is chosen from the task combo before EndTask raises it. Faces needs at least
        // five sprites once that combo reaches 4.
        FaceImage.sprite = Faces[Mathf.Clamp(CurrentTaskCombo,0,4)];
        EndTask();
        GiveNewTask();
    }

    /// <summary>
    /// The wrong-key feedback always plays. The task-fail feedback plays only when at least one
    /// task had been finished.
    /// </summary>
    void ResetCombo()
    {
        MMF_MMSoundManagerSound soundFeedback = OnCorrectKeyPress.GetFeedbackOfType<MMF_MMSoundManagerSound>();
        soundFeedback.ResetSequentialIndex();
        FaceImage.sprite = Faces[0];
        if (CurrentTaskCombo > 0)
        {
            MMF_MMSoundManagerSound soundFeedback2 = OnTaskFail.GetFeedbackOfType<MMF_MMSoundManagerSound>();
            soundFeedback2.ResetSequentialIndex();
            OnTaskFail.PlayFeedbacks();
        }

        OnWrongKeyPress.PlayFeedbacks();
        
        CurrentKeyCombo = 0;
        CurrentTaskCombo = 0;
        SetTaskDuration();
    }

    public void EndTask()
    {
        if (CurrentTask == null)
            return;
        
        // Keys left over mean the task failed. Their visuals are turned off so they no longer show
        // as selected.
        if (CurrentTask.TaskKeys != null && CurrentTask.TaskKeys.Count > 0)
        {
            // if the keys to give isn't zero, it means the player has failed the task, the task should be reset
            ResetCombo();

            // play the visual for the keys left on the screen
            foreach (var leftoverKey in CurrentTask.TaskKeys)
            {
                var keyvis = KeyboardKeyDetector.Instance.GetKeyVisualizer(leftoverKey.keyCode);
                if (keyvis != null && keyvis.OnSelectFeedback != null)
                {
                    keyvis.OnSelectFeedback.PlayFeedbacksBottomToTop();
                }
            }
            return;
        }
        
        // Reached only when no keys are left, so the task counts as finished.
        CurrentTaskCombo++;
        
        if (CurrentTaskCombo > 0)
        {
            OnTaskSuccess.PlayFeedbacks();
        }
    }

    public void StartEncounter()
    {
        OnEncounterStart.PlayFeedbacksTopToBottom();
        KeyboardKeyDetector.Instance.ResetAllKeyVisuals();
        InEncounter = true;
    }

    public void EndEncounter()
    {
        InEncounter = false;
        CurrentTask = null;
        KeyboardKeyDetector.Instance.ResetAllKeyVisuals();
        OnEncounterStart.PlayFeedbacksBottomToTop();
    }
}

/// <summary>
/// Picks the requested number of distinct keys at random and plays each chosen key's select
/// feedback. It works from a copy of the list, so removing picked keys leaves the caller's list
/// unchanged. Asking for more keys than the list holds fails once the copy is empty.
/// </summary>
[System.Serializable]
public class KeyboardTask
{
    public List<KeyControl> TaskKeys = new List<KeyControl>();

    public KeyboardTask(int amountOfKeys, List<KeyControl> keysList)
    {
        List<KeyControl> keys = new List<KeyControl>(keysList);

        for (int i = 0; i < amountOfKeys; i++)
        {
            // The integer overload excludes its upper bound, so the index is always within the
            // copy.
            int index = UnityEngine.Random.Range(0, keys.Count);
            TaskKeys.Add(keys[index]);
            var keyvis = KeyboardKeyDetector.Instance.GetKeyVisualizer(keys[index].keyCode);
            if (keyvis != null && keyvis.OnSelectFeedback != null)
            {
                keyvis.OnSelectFeedback.PlayFeedbacksTopToBottom();
            }
            keys.RemoveAt(index);
        }
    }
}
