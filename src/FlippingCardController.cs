using System;
using System.Collections;
using UnityEngine;
using Quaterex.ProjectM.Core;

/// <summary>
/// One face-down reward card of a battle result; flipping turns it over to show its reward.
/// </summary>
public class FlippingCardController : UIControllerBase
{
    [AutoBind("Back")] public GameObject Back;
    [AutoBind("Front")] public GameObject Front;
    [AutoBind("Front/IconSprite")] public UISprite IconSprite;
    [AutoBind("Front/NameLabel")] public UILabel NameLabel;
    [AutoBind("Front/CountLabel")] public UILabel CountLabel;

    /// <summary>
    /// Seconds the card takes to turn over.
    /// </summary>
    public float RotateTime = 0.5f;

    [HideInInspector]
    public int Index;

    public bool IsFlipped { get; private set; }

    /// <summary>
    /// Shows the card face down, holding the reward given.
    /// </summary>
    public void SetReward(SpriteInfo icon, string name, uint count)
    {
        IsFlipped = false;
        Back.SetActive(true);
        Front.SetActive(false);
        SpriteInfo.SetSprite(IconSprite, icon);
        NameLabel.text = name;
        CountLabel.text = count.ToString();
    }

    /// <summary>
    /// Turns the card over; <paramref name="onFinished"/> runs once it shows its face.
    /// </summary>
    public void Flip(Action onFinished)
    {
        IsFlipped = true;
        StartCoroutine(Rotate(onFinished));
    }

    private IEnumerator Rotate(Action onFinished)
    {
        yield return new WaitForSeconds(RotateTime);
        Back.SetActive(false);
        Front.SetActive(true);
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
