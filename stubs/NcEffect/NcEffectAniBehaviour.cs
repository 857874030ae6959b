// Stand-in for the effect kit's animated-effect base component (particle and mesh effects that
// the engine would play). Nothing is drawn, so there is nothing to reset or resume.
using UnityEngine;

public class NcEffectAniBehaviour : MonoBehaviour
{
    public void ResetAnimation()
    {
    }

    public void ResumeAnimation()
    {
    }
}
