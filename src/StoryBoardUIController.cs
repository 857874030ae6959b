using System;
using System.Collections.Generic;
using UnityEngine;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;

/// <summary>
/// Story panel: a character picture, the speaker's name and the line; a tap anywhere goes on.
/// </summary>
public class StoryBoardUIController : UIControllerBase
{
    [AutoBind("Root")]
    public GameObject Root;

    [AutoBind("Root/ClickCollider")]
    public UIWidget ClickCollider;

    [AutoBind("Root/CharacterSprite")]
    public UISprite CharacterSprite;

    [AutoBind("Root/NameLabel")]
    public UILabel NameLabel;

    [AutoBind("Root/ContentLabel")]
    public UILabel ContentLabel;

    public event Action EventStoryBoardOnClick;

    private void Awake()
    {
        UIEventListener.Get(ClickCollider.gameObject).onClick += OnClick;
    }

    public void ShowStoryBoardUI(bool isShow)
    {
        Root.SetActive(isShow);
    }

    /// <summary>
    /// Shows one panel; its picture is looked up by its sprite name among the loaded sprites.
    /// </summary>
    public void ShowStory(ConfStoryBoard storyBoard, Dictionary<string, SpriteInfo> spriteDict)
    {
        SpriteInfo sprite = null;
        bool hasSprite = !string.IsNullOrEmpty(storyBoard.IconSpriteInfo) && spriteDict.TryGetValue(storyBoard.IconSpriteInfo, out sprite);
        CharacterSprite.gameObject.SetActive(hasSprite);
        if (hasSprite)
        {
            CharacterSprite.atlas = sprite.atlas;
            CharacterSprite.spriteName = sprite.spriteName;
        }
        NameLabel.text = storyBoard.CharacterName;
        ContentLabel.text = storyBoard.Content;
    }

    public override void ClearContext()
    {
        EventStoryBoardOnClick = null;
    }

    private void OnClick(GameObject go)
    {
        if (EventStoryBoardOnClick != null)
        {
            EventStoryBoardOnClick();
        }
    }
}
