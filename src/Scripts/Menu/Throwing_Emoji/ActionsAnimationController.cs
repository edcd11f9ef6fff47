/*
 * Plays queued emoji throws between the four seats of a table, one at a time. Actions is a queue
 * whose first entry is the throw in progress. AddTargetPos appends to it and starts ActiveAnim
 * only when IfThrowingEmojiNow is false. A throw with a PrefabName spawns that prefab from
 * Resources and drives its Animator. Otherwise the From seat's sprite is tweened, NotifyOnFinish02
 * shows sprite02 at the target, and FinishedThrowingCurrentEmoji shows Sprite03, removes the entry
 * and starts the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

public class ActionsAnimationController : MonoBehaviour
{
    public UISprite EastEmoji;
    public UISprite NorthEmoji;
    public UISprite WestEmoji;
    public UISprite SouthEmoji;

    public UISprite EastEmojiAnchor;
    public UISprite NorthEmojiAnchor;
    public UISprite WestEmojiAnchor;
    public UISprite SouthEmojiAnchor;

    /// <summary>
    /// Seat to local position, filled once by EmojiAnchor; sprite throws look up both From and To
    /// here.
    /// </summary>
    public Dictionary<HandCardPosition, Vector3> MapHandPositions = new Dictionary<HandCardPosition, Vector3>();
    /// <summary>
    /// Action type to the EmojsAction held by each AddActionButn, filled in Start; Add throws on a
    /// repeated ActionType.
    /// </summary>
    public Dictionary<EmojisActionType, EmojsAction> MapEmojiAction = new Dictionary<EmojisActionType, EmojsAction>();

    /// <summary>
    /// Throw queue; index 0 is the throw being played, and sprite throws remove it only when they
    /// finish.
    /// </summary>
    public List<EmojsAction> Actions;

    public UISprite TempSprite;

    public List<UITweener> CurrentTweens;

    TweenPosition tweenPos;

    public Transform testTarget;

    /// <summary>
    /// True while a queued throw is running; AddTargetPos starts ActiveAnim only when it is false.
    /// </summary>
    public bool IfThrowingEmojiNow;
    public EmojsAction test;

    public List<AddActionButn> AllEmojiAction;

    EventDelegate OnFinished;
    public UILabel MyMoney;

    /// <summary>
    /// Records each seat anchor's local position into MapHandPositions, then calls ActiveAnim so
    /// that throws queued before this point start.
    /// </summary>
    IEnumerator EmojiAnchor()
    {
        yield return new WaitForSeconds(3f);
        Debug.Log("anchoooooooooooooooooor" + EastEmojiAnchor.transform.localPosition);
        MapHandPositions.Add(HandCardPosition.EAST, EastEmojiAnchor.transform.localPosition);
        MapHandPositions.Add(HandCardPosition.NORTH, NorthEmojiAnchor.transform.localPosition);
        MapHandPositions.Add(HandCardPosition.WEST, WestEmojiAnchor.transform.localPosition);
        MapHandPositions.Add(HandCardPosition.SOUTH, SouthEmojiAnchor.transform.localPosition);
        ActiveAnim();
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(.1f);

        for (int i = 0; i < AllEmojiAction.Count; i++)
        {
            MapEmojiAction.Add(AllEmojiAction[i].Action.ActionType, AllEmojiAction[i].Action);
        }

        // AllEmojiAction must not be empty, since its first entry is read here.
        test = AllEmojiAction[0].Action;
        UpdateTheCounter();
        StartCoroutine(EmojiAnchor());
    }

    private void UpdateTheCounter()
    {
        MyMoney.text = GlobalGameObject.game.moneyManager.Money + "";
    }

    /// <summary>
    /// A value outside the four seats logs an error and returns null.
    /// </summary>
    public UISprite GetEmojiSpriteFromPosition(HandCardPosition pos)
    {
        switch (pos)
        {
            case HandCardPosition.SOUTH:
                return SouthEmoji;
            case HandCardPosition.WEST:
                return WestEmoji;
            case HandCardPosition.NORTH:
                return NorthEmoji;
            case HandCardPosition.EAST:
                return EastEmoji;
        }
        Debug.LogError("We have No Sprite");
        return null;
    }

    public void AddTargetPos(EmojsAction action)
    {
        Actions.Add(action);
        if (!IfThrowingEmojiNow)
        {
            ActiveAnim();
        }
    }

    IEnumerator ThrowEmoji(HandCardPosition from, HandCardPosition to, GameObject emoj)
    {
        Animator anim = emoj.GetComponent<Animator>();
        print(from.ToString() + "-" + to.ToString());
        // The trigger name joins the two seat names, for example SOUTH and EAST give SOUTH-EAST.
        anim.SetTrigger(from.ToString() + "-" + to.ToString());
        // The prefab throw leaves the queue as soon as its trigger is set, so the next throw
        // starts at once while this one plays; the instance is destroyed one second later.
        Actions.Remove(Actions[0]);
        if (Actions.Count > 0)
        {
            ActiveAnim();
            Debug.Log("active againnnnnnnnnnnnnnnnnnnnnnnnn");
        }
        else
        {
            IfThrowingEmojiNow = false;
        }
        yield return new WaitForSeconds(1.0f);
        Destroy(emoj);
    }

    public void ActiveAnim()
    {
        // a sprite emoji flies between the seats' anchors, known 3 s after the start
        if (Actions.Count > 0 && (Actions[0].PrefabName != null || MapHandPositions.Count > 0))
        {
            // A prefab throw needs no seat positions; the sprite branch is reached only once
            // MapHandPositions is filled, as the outer test requires.
            if (Actions[0].PrefabName != null)
            {
                print("Activeeeeeeeeeeeeeeeeee Anim: " + Actions[0].PrefabName);
                IfThrowingEmojiNow = true;
                GameObject emoj = Instantiate(Resources.Load("ThrowingEmojis/" + Actions[0].PrefabName)) as GameObject;
                StartCoroutine(ThrowEmoji(Actions[0].From, Actions[0].To, emoj));

            }
            else
            {

                IfThrowingEmojiNow = true;
                Debug.Log("dffffffffffffffffffffffffffffff");
                // The flying sprite is the one at the From seat, restyled with the action's atlas,
                // sprite name and size.
                TempSprite = GetEmojiSpriteFromPosition(Actions[0].From);
                TempSprite.enabled = true;
                TempSprite.atlas = Actions[0].sprite.atlas;

                TempSprite.spriteName = Actions[0].sprite.spriteName;
                
                TempSprite.width = Actions[0].sprite.width;
                TempSprite.height = Actions[0].sprite.height;

                CurrentTweens = new List<UITweener>(TempSprite.transform.GetComponents<UITweener>());

                // The first UITweener on that sprite must be a TweenPosition, or this cast throws;
                // the remaining tweeners are restarted below.
                tweenPos = (TweenPosition)CurrentTweens[0];

                if (Actions[0].FirstSpriteSound != string.Empty)
                {
                    Debug.Log("Sounddddddddddddddddddddddddddddd");
                    SoundManager.PlaySFX(Actions[0].FirstSpriteSound);
                }

                // SecondSpriteSound receives the position tween's duration as its third argument.
                SoundManager.PlaySFX(Actions[0].SecondSpriteSound, false, tweenPos.duration);

                if (CurrentTweens.Count > 1)
                {
                    for (int i = 1; i < CurrentTweens.Count; i++)
                    {
                        
                        // Only TweenRotation tweeners take a target from the action; every extra
                        // tweener is reset and replayed.
                        if (CurrentTweens[i] as TweenRotation)
                        {
                            TweenRotation Tween = (TweenRotation)CurrentTweens[i];
                            Tween.to = Actions[0].TweenRotationTo;
                        }

                       
                        CurrentTweens[i].ResetToBeginning();
                        CurrentTweens[i].PlayForward();
                    }
                }

                switch (Actions[0].Type)
                {
                    // Tweens from the sender's seat to the target's seat, and Notify02 runs when
                    // the tween ends.
                    case EmojiType.Moving:
                        Debug.Log("switchhhhhhhhhhhhhhhhhhhhhhh222222222");

                        tweenPos.ResetToBeginning();
                        tweenPos.from = MapHandPositions[Actions[0].From];
                        tweenPos.to = MapHandPositions[Actions[0].To];
                        tweenPos.PlayForward();
                        tweenPos.SetOnFinished(Notify02);
                        break;


                    // From and to are the same point, the sender's seat plus AdditionalPosition,
                    // so the sprite stays put and the second stage starts at once without hiding
                    // it.
                    case EmojiType.NotMoving:
                        Debug.Log("switchhhhhhhhhhhhhhhhhhhhhhh");
                        tweenPos.ResetToBeginning();
                        tweenPos.from = MapHandPositions[Actions[0].From] + Actions[0].AdditionalPosition;
                        tweenPos.to = MapHandPositions[Actions[0].From] + Actions[0].AdditionalPosition;
                        tweenPos.PlayForward();
                        StartCoroutine(NotifyOnFinish02(false));
                        break;

                    // No position tween is reset here; the second stage starts at once.
                    case EmojiType.AppearInTarget:
                        StartCoroutine(NotifyOnFinish02(false));
                        break;


                    default:
                        break;
                }
            }
            // Refreshes the money label for both the prefab and the sprite branch.
            UpdateTheCounter();
        }
    }

   void Notify02()
    {
        StartCoroutine(NotifyOnFinish02(true));
    }

    /// <summary>
    /// IfNotifyOnFinished is true only when reached through Notify02 at the end of a moving tween;
    /// the flying sprite is then hidden on arrival unless the action has AppearInTarget.
    /// </summary>
    IEnumerator NotifyOnFinish02(bool IfNotifyOnFinished)
    {
        if (Actions.Count > 0)
        {
            if (IfNotifyOnFinished && !Actions[0].AppearInTarget)
            {
                TempSprite.enabled = false;
            }

            // A clone of sprite02 is placed at the target seat under the same parent as the flying
            // sprite, with the template's rotation and scale.
            GameObject secondSprite = GameObject.Instantiate(Actions[0].sprite02.transform.gameObject);
            secondSprite.transform.SetParent(TempSprite.transform.parent);
            secondSprite.transform.localPosition = MapHandPositions[Actions[0].To];
            secondSprite.transform.rotation = Actions[0].sprite02.transform.rotation;
            secondSprite.transform.localScale = Actions[0].sprite02.transform.localScale;
            secondSprite.SetActive(true);

            EventDelegate del = new EventDelegate(Notify02);

            // Detaches Notify02 from the position tween, so a later replay of that tween does not
            // start this stage again.
            tweenPos.RemoveOnFinished(del);

            Debug.Log("ddddddddddddddddddddddddd");

            // The wait lasts as long as the first tweener on the sprite02 template, or one frame
            // when it has none.
            UITweener[] tweeners = Actions[0].sprite02.GetComponents<UITweener>();
            if (tweeners.Length > 0)
            {
                for (int i = 0; i < tweeners.Length; i++)
                {
                    tweeners[i].ResetToBeginning();
                    tweeners[i].PlayForward();
                }

                yield return new WaitForSeconds(tweeners[0].duration);
                Debug.Log("Tweeeeeeeeeeeeeeeeeeen");
            }
            else
            {
                yield return null;
            }

            // Hides the flying sprite in the non-moving cases, where it stayed visible through
            // this stage.
            if (TempSprite.enabled)
            {
                TempSprite.enabled = false;
            }

            Debug.Log(Actions.Count);
            Destroy(secondSprite);
            StartCoroutine(FinishedThrowingCurrentEmoji());
        }
    }

    /// <summary>
    /// Shows an optional Sprite03 clone at the target seat with its sound, then removes the
    /// finished throw and either starts the next or clears IfThrowingEmojiNow.
    /// </summary>
    IEnumerator FinishedThrowingCurrentEmoji()
    {
        if (Actions[0].Sprite03 != null)
        {
            GameObject thirdSprite = GameObject.Instantiate(Actions[0].Sprite03.transform.gameObject);
            SoundManager.PlaySFX(Actions[0].ThirdSpriteSound);
            thirdSprite.transform.SetParent(TempSprite.transform.parent);
            thirdSprite.transform.localPosition = MapHandPositions[Actions[0].To];
            thirdSprite.transform.localScale = new Vector3(1, 1, 1);

            thirdSprite.SetActive(true);

            UITweener[] tweeners = Actions[0].Sprite03.GetComponents<UITweener>();
            if (tweeners.Length > 0)
            {
                for (int i = 0; i < tweeners.Length; i++)
                {
                    // Unlike sprite02's tweeners, these are played without a reset.
                    tweeners[i].PlayForward();
                }

                yield return new WaitForSeconds(tweeners[0].duration);
                Debug.Log("Tweeeeeeeeeeeeeeeeeeen");
            }
            else
            {
                yield return null;
            }

            Destroy(thirdSprite);

        }

       


        Actions.Remove(Actions[0]);
        if (Actions.Count > 0)
        {
            ActiveAnim();
            Debug.Log("active againnnnnnnnnnnnnnnnnnnnnnnnn");
        }
        else
        {
            IfThrowingEmojiNow = false;
        }
    }
}
