using UnityEngine;

/// <summary>
/// Holds one skill ball sprite in a state bar.
/// </summary>
public class PvpCharStateBarSkillBall : MonoBehaviour
{
    [AutoBind("SpriteBall", BindRange.InChildren)]
    public UISprite spriteSkillBall;
    
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
    
    /// <summary>
    /// The argument is a sprite name within the sprite's current atlas.
    /// </summary>
    public void SetSkillBall(string _skillball)
    {
        spriteSkillBall.spriteName = _skillball;
    }
}
