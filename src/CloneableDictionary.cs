/*
 * Adds a deep-copying Clone to Dictionary: each value is cloned through ICloneable and cast back,
 * while keys are reused as they are.
 */
using System;
using System.Collections.Generic;

public class CloneableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    where TValue : ICloneable
{
    public CloneableDictionary()
    {
    }

    public CloneableDictionary<TKey, TValue> Clone()
    {
        var clone = new CloneableDictionary<TKey, TValue>();
        foreach (var pair in this)
            clone.Add(pair.Key, (TValue)pair.Value.Clone());

        return clone;
    }
}
