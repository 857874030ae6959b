using System;
using Quaterex.ProjectM.BattleSimulater;
using UnityEngine;

/// <summary>
/// A skill or guard range mark on the field (simulator units). Its fade-out ends in
/// DestroyRangeObject, which hands the object to whoever listens, else destroys it.
/// </summary>
public class SkillRangeObjectController : MonoBehaviour
{
    public Vector2D Center;
    public int Width;
    public int Height;
    public bool IsFriend;

    public event Action OnDestroyRangeObjectEvent;

    public void DestroyRangeObject()
    {
        if (OnDestroyRangeObjectEvent != null)
        {
            OnDestroyRangeObjectEvent();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
