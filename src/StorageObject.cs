/*
 * Unity ScriptableObject asset holding one serialized string value.
 */
using UnityEngine;

public class StorageObject : ScriptableObject 
{
    public string value = "NullString";
}
