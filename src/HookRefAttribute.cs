// Marks a serialized field that the editor fills with a reference from the object's hierarchy; nothing at run time.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class HookRefAttribute : PropertyAttribute
{
}
