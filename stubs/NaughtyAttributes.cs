// Stand-in for NaughtyAttributes: [Button] only marks a method for an Inspector button.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute { }
}
