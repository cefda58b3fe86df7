/*
 * Declares closed subclasses of the generic dictionary so Unity can serialize a string-to-string
 * map and an object-to-color map.
 */
using System;
using UnityEngine;

[Serializable]
public class StringStringDictionary : SerializableDictionary<string,string> { }

[Serializable]
public class ObjectColorDictionary : SerializableDictionary<UnityEngine.Object, Color> { }
