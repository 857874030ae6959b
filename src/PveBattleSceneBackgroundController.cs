using UnityEngine;

/// <summary>
/// The PVE field background, painted with the chapter's material.
/// </summary>
public class PveBattleSceneBackgroundController : MonoBehaviour
{
    public void SetBackgroundMaterial(Material material)
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            meshRenderer.material = material;
        }
    }
}
