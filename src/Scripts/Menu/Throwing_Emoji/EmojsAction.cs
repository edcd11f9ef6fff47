/*
 * Serializable description of one emoji throw: its type, the sender and target seats, and how the
 * first sprite moves. It also holds the three sprites with their sounds, and an optional prefab
 * name that replaces the sprite path in ActionsAnimationController.
 */
using System;
using UnityEngine;

[Serializable]
public class EmojsAction
{
    public EmojisActionType ActionType;

    public HandCardPosition From;
    public HandCardPosition To;
    public EmojiType Type;

    public Vector3 AdditionalPosition;

    public Vector3 TweenRotationTo;

    public bool AppearInTarget;

    public string FirstSpriteSound;
    public string SecondSpriteSound;
    public string ThirdSpriteSound;

    public UISprite sprite;
    public UISprite sprite02;
    public UISprite Sprite03;

    public string PrefabName;

    /// <summary>
    /// Copies every field except From and To, which keep their default values; the sprite
    /// references are shared with the source, not cloned.
    /// </summary>
    public EmojsAction(EmojsAction Source)
    {      
        this.ActionType = Source.ActionType;
        this.Type       = Source.Type;

        this.AdditionalPosition = Source.AdditionalPosition;
        this.TweenRotationTo = Source.TweenRotationTo;
        this.AppearInTarget = Source.AppearInTarget;

        this.FirstSpriteSound  = Source.FirstSpriteSound;
        this.SecondSpriteSound = Source.SecondSpriteSound;
        this.ThirdSpriteSound  = Source.ThirdSpriteSound;

        this.PrefabName = Source.PrefabName;

       this.sprite    = Source.sprite;
       this.sprite02  = Source.sprite02;
       this.Sprite03  = Source.Sprite03;

    }
}
