using UnityEngine;

/// <summary>
/// A gold coin burst out at victory; tapping it ends its bounce.
/// </summary>
public class GoldCoinController : MonoBehaviour
{
    public bool BounceEnd { get; set; }
}
