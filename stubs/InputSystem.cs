// Stand-in for Unity's Input System: one connected keyboard. The host queues key presses, from any
// thread; each frame the engine takes the next one, which is pressed in that frame alone, so keys
// arrive in the order typed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum Key { Space, Enter, Comma, Period, Semicolon, Quote, LeftBracket, RightBracket, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0 }

    public class Keyboard
    {
        readonly ConcurrentQueue<Key> queued = new ConcurrentQueue<Key>();

        public static Keyboard current { get; } = new Keyboard();
        public IReadOnlyList<KeyControl> allKeys { get; } = Enum.GetValues<Key>().Select(k => new KeyControl(k)).ToList();
        public ButtonControl anyKey { get; } = new ButtonControl();
        public KeyControl this[Key key] => allKeys[(int)key];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl commaKey => this[Key.Comma];
        public KeyControl periodKey => this[Key.Period];
        public KeyControl semicolonKey => this[Key.Semicolon];
        public KeyControl quoteKey => this[Key.Quote];
        public KeyControl leftBracketKey => this[Key.LeftBracket];
        public KeyControl rightBracketKey => this[Key.RightBracket];
        public KeyControl aKey => this[Key.A];
        public KeyControl bKey => this[Key.B];
        public KeyControl cKey => this[Key.C];
        public KeyControl dKey => this[Key.D];
        public KeyControl eKey => this[Key.E];
        public KeyControl fKey => this[Key.F];
        public KeyControl gKey => this[Key.G];
        public KeyControl hKey => this[Key.H];
        public KeyControl iKey => this[Key.I];
        public KeyControl jKey => this[Key.J];
        public KeyControl kKey => this[Key.K];
        public KeyControl lKey => this[Key.L];
        public KeyControl mKey => this[Key.M];
        public KeyControl nKey => this[Key.N];
        public KeyControl oKey => this[Key.O];
        public KeyControl pKey => this[Key.P];
        public KeyControl qKey => this[Key.Q];
        public KeyControl rKey => this[Key.R];
        public KeyControl sKey => this[Key.S];
        public KeyControl tKey => this[Key.T];
        public KeyControl uKey => this[Key.U];
        public KeyControl vKey => this[Key.V];
        public KeyControl wKey => this[Key.W];
        public KeyControl xKey => this[Key.X];
        public KeyControl yKey => this[Key.Y];
        public KeyControl zKey => this[Key.Z];
        public KeyControl digit1Key => this[Key.Digit1];
        public KeyControl digit2Key => this[Key.Digit2];
        public KeyControl digit3Key => this[Key.Digit3];
        public KeyControl digit4Key => this[Key.Digit4];
        public KeyControl digit5Key => this[Key.Digit5];
        public KeyControl digit6Key => this[Key.Digit6];
        public KeyControl digit7Key => this[Key.Digit7];
        public KeyControl digit8Key => this[Key.Digit8];
        public KeyControl digit9Key => this[Key.Digit9];
        public KeyControl digit0Key => this[Key.Digit0];

        public void QueuePress(Key key) => queued.Enqueue(key);

        internal void Update()
        {
            foreach (var control in allKeys.Append(anyKey))
                control.Set(false);
            if (queued.TryDequeue(out var key))
            {
                this[key].Set(true);
                anyKey.Set(true);
            }
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame { get; private set; }

        internal void Set(bool pressed) => isPressed = wasPressedThisFrame = pressed;
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; }

        public KeyControl(Key keyCode) => this.keyCode = keyCode;
    }
}
