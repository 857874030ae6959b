/// <summary>
/// The floating number of a critical hit or an active skill, from its own larger prefab.
/// </summary>
public class BJCriticalDamageCount : BJDamageCount
{
}
