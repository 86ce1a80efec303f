/*
 * Reads the current keyboard and raises OnKeyDown once for each key pressed this frame. It sorts
 * keys into four static row lists and builds ActiveKeysList from the rows whose Use flags are set.
 * KeyVisualizers are looked up by key for visual feedback. Each frame, before scanning for
 * presses, Update compares the Use flags with their values from the last frame. It fades the
 * canvas group of any row that changed and rebuilds the active list, so flags set from outside
 * apply on the next frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.Feedbacks;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;

/// <summary>
/// The negative order makes Awake run before that of default-order scripts, so Instance and the row
/// lists exist before other scripts subscribe or read them.
/// </summary>
[DefaultExecutionOrder(-10)]
public class KeyboardKeyDetector : MonoBehaviour
{
    public static KeyboardKeyDetector Instance; 
    
    /// <summary>
    /// Static lists keep their contents between scene loads, so AddAllKeys clears them on each
    /// Awake before filling them.
    /// </summary>
    public static List<KeyControl> IGNORED_KEYS = new List<KeyControl>();
    public static List<KeyControl> NUMBER_ROW = new List<KeyControl>();
    public static List<KeyControl> TOP_ROW = new List<KeyControl>();
    public static List<KeyControl> MID_ROW = new List<KeyControl>();
    public static List<KeyControl> BOTTOM_ROW = new List<KeyControl>();
    
    public bool UseNumberRowKeys;
    public bool UseTopRowKeys;
    public bool UseMidRowKeys = true;
    public bool UseBottomRowKeys;
    
    public CanvasGroup NumberRowCG;
    public CanvasGroup TopRowCG;
    public CanvasGroup MidRowCG;
    public CanvasGroup BottomRowCG;
    
    public List<KeyVisualizer> KeyVisualizers = new List<KeyVisualizer>();
    /// <summary>
    /// Rebuilt from the row lists in UpdateActiveKeysList. It holds references to the shared row
    /// keys, not copies.
    /// </summary>
    public List<KeyControl> ActiveKeysList = new List<KeyControl>();

    /// <summary>
    /// Raised once for each key that went down this frame. If several keys go down together, they
    /// are reported in the order of the keyboard's key list.
    /// </summary>
    public event System.Action<KeyControl> OnKeyDown;
    
    private Keyboard MainKeyboard;

    void Awake()
    {
        Instance = this;
        AddAllKeys();
        UpdateActiveKeysList();
        // The keyboard device is captured once here and used for every later scan.
        MainKeyboard = Keyboard.current;
    }

    void Update()
    {
        // Rows are checked first, so a layout change is applied before any key pressed in the same
        // frame is reported.
        CheckActiveRows();
        DetectKeyboardClicks();
    }

    /// <summary>
    /// Only the flags are stored here. Alpha changes and the rebuilt active list follow in the next
    /// CheckActiveRows.
    /// </summary>
    public void SetupKeyboardLayout(bool topRow, bool midRow, bool bottomRow)
    {
        UseTopRowKeys = topRow;
        UseMidRowKeys = midRow;
        UseBottomRowKeys = bottomRow;
    }

    void DetectKeyboardClicks()
    {
        // A key pressed this frame is also held, so this cheap check skips the full scan on frames
        // with no keys down.
        if (MainKeyboard.anyKey.isPressed)
        {
            foreach (var key in MainKeyboard.allKeys)
            {
                if (key.wasPressedThisFrame)
                {
                    OnKeyDown(key);
                }
            }
        }
    }
    
    /// <summary>
    /// A linear search that returns the first visualizer whose key matches, or null if none does.
    /// </summary>
    public KeyVisualizer GetKeyVisualizer(Key keyCode)
    {
        foreach (var keyvis in KeyVisualizers)
        {
            if (keyCode == keyvis.AssociatedKey)
            {
                return keyvis;
            }
        }

        return null;
    }

    [Button]
    public void UpdateActiveKeysList()
    {
        // Rows are appended in the order number, top, mid, bottom. For example, top and mid
        // together give 12 + 11 = 23 keys.
        ActiveKeysList.Clear();
        if (UseNumberRowKeys)
        {
            ActiveKeysList.AddRange(NUMBER_ROW);
        }
        
        if (UseTopRowKeys)
        {
            ActiveKeysList.AddRange(TOP_ROW);
        }
        
        if (UseMidRowKeys)
        {
            ActiveKeysList.AddRange(MID_ROW);
        }
        
        if (UseBottomRowKeys)
        {
            ActiveKeysList.AddRange(BOTTOM_ROW);
        }
    }

    public void ResetAllKeyVisuals()
    {
        for (int i = 0; i < KeyVisualizers.Count; i++)
        {
            KeyVisualizers[i].OnSelectFeedback.PlayFeedbacksBottomToTop();
        }
    }


    /// <summary>
    /// Fills the rows from the current keyboard: 10 number keys, 12 top, 11 middle and 9 bottom.
    /// </summary>
    private void AddAllKeys()
    {
        NUMBER_ROW.Clear();
        TOP_ROW.Clear();
        MID_ROW.Clear();
        BOTTOM_ROW.Clear();
        NUMBER_ROW.Add(Keyboard.current.digit1Key);
        NUMBER_ROW.Add(Keyboard.current.digit2Key);
        NUMBER_ROW.Add(Keyboard.current.digit3Key);
        NUMBER_ROW.Add(Keyboard.current.digit4Key);
        NUMBER_ROW.Add(Keyboard.current.digit5Key);
        NUMBER_ROW.Add(Keyboard.current.digit6Key);
        NUMBER_ROW.Add(Keyboard.current.digit7Key);
        NUMBER_ROW.Add(Keyboard.current.digit8Key);
        NUMBER_ROW.Add(Keyboard.current.digit9Key);
        NUMBER_ROW.Add(Keyboard.current.digit0Key);
        
        TOP_ROW.Add(Keyboard.current.qKey);
        TOP_ROW.Add(Keyboard.current.wKey);
        TOP_ROW.Add(Keyboard.current.eKey);
        TOP_ROW.Add(Keyboard.current.rKey);
        TOP_ROW.Add(Keyboard.current.tKey);
        TOP_ROW.Add(Keyboard.current.yKey);
        TOP_ROW.Add(Keyboard.current.uKey);
        TOP_ROW.Add(Keyboard.current.iKey);
        TOP_ROW.Add(Keyboard.current.oKey);
        TOP_ROW.Add(Keyboard.current.pKey);
        TOP_ROW.Add(Keyboard.current.leftBracketKey);
        TOP_ROW.Add(Keyboard.current.rightBracketKey);
        
        MID_ROW.Add(Keyboard.current.aKey);
        MID_ROW.Add(Keyboard.current.sKey);
        MID_ROW.Add(Keyboard.current.dKey);
        MID_ROW.Add(Keyboard.current.fKey);
        MID_ROW.Add(Keyboard.current.gKey);
        MID_ROW.Add(Keyboard.current.hKey);
        MID_ROW.Add(Keyboard.current.jKey);
        MID_ROW.Add(Keyboard.current.kKey);
        MID_ROW.Add(Keyboard.current.lKey);
        MID_ROW.Add(Keyboard.current.semicolonKey);
        MID_ROW.Add(Keyboard.current.quoteKey);
        
        BOTTOM_ROW.Add(Keyboard.current.zKey);
        BOTTOM_ROW.Add(Keyboard.current.xKey);
        BOTTOM_ROW.Add(Keyboard.current.cKey);
        BOTTOM_ROW.Add(Keyboard.current.vKey);
        BOTTOM_ROW.Add(Keyboard.current.bKey);
        BOTTOM_ROW.Add(Keyboard.current.nKey);
        BOTTOM_ROW.Add(Keyboard.current.mKey);
        BOTTOM_ROW.Add(Keyboard.current.commaKey);
        BOTTOM_ROW.Add(Keyboard.current.periodKey);

        // The ignored keys are every keyboard key minus the three letter rows. This means digits,
        // Enter and Space all count as ignored keys.
        IGNORED_KEYS = (new List<KeyControl>(Keyboard.current.allKeys).Except(TOP_ROW)).ToList();
        IGNORED_KEYS = (IGNORED_KEYS.Except(MID_ROW)).ToList();
        IGNORED_KEYS = (IGNORED_KEYS.Except(BOTTOM_ROW)).ToList();
    }

    /// <summary>
    /// These hold the flag values seen last frame. They start false, so on the first frame only
    /// rows whose flag is already true have their alpha set.
    /// </summary>
    private bool numberRow;
    private bool topRow;
    private bool midRow;
    private bool bottomRow;
    private void CheckActiveRows()
    {
        int change = 0;
        if (numberRow != UseNumberRowKeys)
        {
            // An inactive row is dimmed to 0.05 alpha, not hidden.
            NumberRowCG.alpha = UseNumberRowKeys ? 1 : 0.05f;
            change++;
        }
        
        if (topRow != UseTopRowKeys)
        {
            TopRowCG.alpha = UseTopRowKeys ? 1 : 0.05f;
            change++;
        }
        
        if (midRow != UseMidRowKeys)
        {
            MidRowCG.alpha = UseMidRowKeys ? 1 : 0.05f;
            change++;
        }
        
        if (bottomRow != UseBottomRowKeys)
        {
            BottomRowCG.alpha = UseBottomRowKeys ? 1 : 0.05f;
            change++;
        }

        // The active list is rebuilt only when at least one row flag changed.
        if (change > 0)
        {
            UpdateActiveKeysList();
        }
        
        numberRow = UseNumberRowKeys;
        topRow = UseTopRowKeys;
        midRow = UseMidRowKeys;
        bottomRow = UseBottomRowKeys;
    }
}
