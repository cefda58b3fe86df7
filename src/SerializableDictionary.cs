/*
 * Provides a dictionary that Unity can serialize. Before serialization its entries are copied into
 * the parallel m_keys and m_values arrays. After deserialization those arrays are read back into
 * the dictionary and then dropped. Fields must use a closed subclass, like those declared
 * alongside, for Unity to serialize them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{

#region ISerializationCallbackReceiver

    [SerializeField]
    private TKey[] m_keys;
    [SerializeField]
    private TValue[] m_values;

    public void OnAfterDeserialize()
    {
        // Rebuilds only when both arrays exist and have equal length; otherwise the current
        // entries are kept. The indexer lets a later duplicate key overwrite an earlier one.
        if (m_keys != null && m_values != null && m_keys.Length == m_values.Length)
        {
            this.Clear();
            int n = m_keys.Length;

            for (int i = 0; i < n; ++i)
                this[m_keys[i]] = m_values[i];

            // Released after use; OnBeforeSerialize recreates them from the current entries.
            m_keys = null;
            m_values = null;
        }
    }

    public void OnBeforeSerialize()
    {
        int n = this.Count;
        m_keys = new TKey[n];
        m_values = new TValue[n];

        int i = 0;
        // A shared index keeps each key aligned with its value in enumeration order.
        foreach (KeyValuePair<TKey, TValue> kvp in this)
        {
            m_keys[i] = kvp.Key;
            m_values[i] = kvp.Value;
            i++;
        }
    }

#endregion

#region Other Methods


    #region Constructors && CopyFrom


    // Constructs from IDictionary
    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict.Count)
    {
        // Capacity is preset from the source count, and entries are copied with the indexer.
        foreach (KeyValuePair<TKey, TValue> item in dict)
            this[item.Key] = item.Value;
    }

    public void CopyFrom(IDictionary<TKey, TValue> dict)
    {
        // Clears first, so CopyFrom replaces the contents rather than merging them.
        this.Clear();

        foreach (KeyValuePair<TKey, TValue> item in dict)
            this[item.Key] = item.Value;
    }

    public SerializableDictionary()
    {
    }


    #endregion



#endregion
}
