/*
 * Plays the scripted tutorial run as a game state. OnEnter queues four fixed gimmicks and plays
 * the entry effects. Once the tutorial sprite has flashed, it subscribes to morph clicks and
 * gimmick results and starts the Introduction message. TutorialState drives the message sequence
 * Introduction, Morph, CollideWait, Collide, StartWait, which ends by saving TutorialFinished and
 * resuming normal play. SupportState drives the hint for the first in-game gimmick, either a pinch
 * arrow or a blinking shape. Update halts the player near a gimmick it does not match, OnPinch and
 * OnClickMorph restart it once shape and scale fit, and m_SupportLocked then ignores input until
 * that gimmick is passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStateTutorial : GameStateBase
{
    private enum TutorialState
    {
        None,
        Introduction,
        Pinch,
        Morph,
        Combo,
        CollideWait,
        Collide,
        StartWait,
        Start,
    }

    private enum SupportState
    {
        None,
        PinchIn,
        PinchOut,
        Morph,
    }

    private readonly List<GimmickType> m_RequiredGimmicks;
    private TutorialState m_TutorialState;
    private SupportState m_SupportState;
    /// <summary>
    /// Count of gimmicks passed through; the third pass while in the Morph state ends the guided
    /// part.
    /// </summary>
    private int m_Point;
    /// <summary>
    /// Whether Update advances the player and background; every tutorial state change clears it.
    /// </summary>
    private bool m_MoveEnabled;
    /// <summary>
    /// Whether hints are computed and pinch or morph input is accepted; only the Morph state turns
    /// it on.
    /// </summary>
    private bool m_SupportEnabled;
    /// <summary>
    /// Set once the player matches the current gimmick, so later pinches or morphs cannot undo the
    /// match; cleared when a gimmick is passed.
    /// </summary>
    private bool m_SupportLocked;
    private List<GimmickType> m_FinishedGimmicks;

    public GameStateTutorial()
    {
        // The fixed tutorial course, queued into GimmickManager in this order on each entry.
        m_RequiredGimmicks = new List<GimmickType>()
        {
            GimmickType.Cross_1,
            GimmickType.Square_1,
            GimmickType.Triangle_3,
            GimmickType.Circle_1,
        };
    }

    public override void OnEnter()
    {
        m_Point = 0;
        m_SupportLocked = false;
        m_FinishedGimmicks = new List<GimmickType>();
        Native.enableAds(false);

        Singleton<ThemeManager>.I.ApplyTutorialTheme();
        foreach (var gimmickType in m_RequiredGimmicks)
        {
            Singleton<GimmickManager>.I.Enqueue(gimmickType);
        }

        ChangeTutorialState(TutorialState.None);
        ChangeSupportState(SupportState.None);
        GameRoot.Player.Hide();
        GameRoot.UI.Title.ShowCircleInEffect(Owner.Mode, () =>
        {
            GameRoot.Player.ShowAppearEffect(() =>
            {
                GameRoot.UI.Title.ShowCircleOutEffect(Owner.Mode, null);
            }, () =>
            {
                GameRoot.UI.InGame.Activate();
                GameRoot.UI.InGame.FlashTutorialSprite(() =>
                {
                    // Handlers are added only after the entry effects finish, so morph clicks and
                    // gimmick results before then are not seen.
                    Owner.OnClickMorph += OnClickMorph;
                    Owner.OnGimmickEnter += OnGimmickEnter;

                    ChangeTutorialState(TutorialState.Introduction);
                });
            });
        });
        // The tutorial UI is activated at once, while the effect chain above is still running.
        GameRoot.UI.Tutorial.Activate();
    }

    public override void OnExit()
    {
        // Removing a handler that was never added does nothing, which covers an exit before the
        // flash callback has run.
        Owner.OnClickMorph -= OnClickMorph;
        Owner.OnGimmickEnter -= OnGimmickEnter;
        GameRoot.UI.Tutorial.Deactivate();
    }

    void Update()
    {
        if (!m_MoveEnabled)
        {
            return;
        }

        var player = GameRoot.Player;
        player.Move(Owner.GetMoveDistanceForDeltaTime());
        GameRoot.BackgroundPlayer.Move(Owner.GetMoveDistanceForDeltaTime());

        if (!m_SupportEnabled)
        {
            return;
        }

        var firstGimmick = Singleton<GimmickManager>.I.FirstInGameGimmick;

        if (firstGimmick == null)
        {
            return;
        }

        // The hint is recomputed every frame, so it follows the player's current shape and scale;
        // ChangeSupportState redraws it only when it changes.
        ChangeSupportState(DecideSupportState(firstGimmick));

        var gimmickZ = firstGimmick.CachedTransform.position.z;
        var playerZ = player.CachedTransform.position.z;
        // A wrong shape or scale stops the player once the gimmick is 20 or fewer units ahead. For
        // example, a gimmick at z 50 and a player at z 31 are 19 apart, so movement halts until
        // input fixes the match.
        if (m_SupportState != SupportState.None &&
            gimmickZ - playerZ <= 20f)
        {
            m_MoveEnabled = false;
        }
    }

    void OnPinch(PinchInfo pi)
    {
        if (!m_SupportEnabled || m_SupportLocked)
        {
            return;
        }

        // The pinch magnitude is divided by 250 and negated, so a magnitude of 50 zooms by -0.2.
        GameRoot.Player.Zoom(-(pi.magnitude / 250f));

        var firstGimmick = Singleton<GimmickManager>.I.FirstInGameGimmick;

        if (firstGimmick == null)
        {
            return;
        }

        var scale = GameRoot.Player.CurrentScale;
        foreach (var ans in firstGimmick.ShapeAnswers)
        {
            // Scale counts as a match only within 0.01 of the Average of the answer's scale range:
            // an Average of 1.0 accepts 0.99 through 1.01.
            var min = ans.scaleRange.Average - 0.01f;
            var max = ans.scaleRange.Average + 0.01f;
            if (min <= scale && scale <= max)
            {
                ChangeSupportState(DecideSupportState(firstGimmick));

                // None means both shape and scale fit, so input is locked and the player moves on;
                // any other result only updates the hint.
                if (m_SupportState == SupportState.None)
                {
                    m_SupportLocked = true;
                    m_MoveEnabled = true;
                }
                break;
            }
        }
    }

    void OnClickMorph(ShapeType shapeType)
    {
        if (!m_SupportEnabled || m_SupportLocked)
        {
            return;
        }

        Singleton<SoundPlayer>.I.PlayMorphSE();
        var player = GameRoot.Player;
        player.MorphWithEffect(shapeType);
        GameRoot.UI.SetSelectedShape(shapeType);

        var firstGimmick = Singleton<GimmickManager>.I.FirstInGameGimmick;

        if (firstGimmick == null)
        {
            return;
        }

        // Only a shape equal to one of the answers triggers a recheck. If the scale already fits
        // too, the player resumes at once; otherwise the hint switches to a pinch direction.
        var playerShapeType = player.CurrentShapeType;
        foreach (var ans in firstGimmick.ShapeAnswers)
        {
            if (playerShapeType == ans.shapeType)
            {
                ChangeSupportState(DecideSupportState(firstGimmick));

                if (m_SupportState == SupportState.None)
                {
                    m_SupportLocked = true;
                    m_MoveEnabled = true;
                }
                break;
            }
        }
    }

    void OnGimmickEnter(Gimmick gimmick, GimmickResult gimmickResult)
    {
        switch (gimmickResult)
        {
            case GimmickResult.Through:
                Singleton<SoundPlayer>.I.PlayThroughSE();
                m_FinishedGimmicks.Add(gimmick.GimmickType);
                // Passing a gimmick unlocks input for the next one.
                m_SupportLocked = false;
                m_Point++;
                switch (m_TutorialState)
                {
                    case TutorialState.Morph:
                        // The third pass while in the Morph state moves on to CollideWait.
                        if (m_Point >= 3)
                        {
                            ChangeTutorialState(TutorialState.CollideWait);
                        }
                        break;
                }
                break;
            case GimmickResult.Collide:
                // A collision in any state jumps to the Collide state.
                Singleton<SoundPlayer>.I.PlayCollideSE();
                ChangeTutorialState(TutorialState.Collide);
                break;
        }
    }

    /// <summary>
    /// Every transition first stops movement and support; OnTutorialStateEnter turns back on
    /// whatever the new state needs.
    /// </summary>
    private void ChangeTutorialState(TutorialState state)
    {
        OnTutorialStateExit(state);
        m_MoveEnabled = false;
        m_SupportEnabled = false;
        m_TutorialState = state;
        OnTutorialStateEnter(state);
    }

    private void OnTutorialStateEnter(TutorialState state)
    {
        switch (state)
        {
            case TutorialState.Introduction:
                GameRoot.UI.Tutorial.ShowCenterMessageContainer(new Color(0f, 0f, 0f, 0.8f), () =>
                {
                    GameRoot.UI.Tutorial.ShowCenterMessage(TutorialUI.MessageType.Introduction, () =>
                    {
                        this.SetTimeout(() =>
                        {
                            ChangeTutorialState(TutorialState.Morph);
                        }, 2);
                    });
                });
                break;
            case TutorialState.Morph:
                GameRoot.UI.Tutorial.HideCenterMessage(() =>
                {
                    GameRoot.UI.Tutorial.HideCenterMessageContainer(() =>
                    {
                        // Movement and hints start only after the center message is gone.
                        m_MoveEnabled = true;
                        m_SupportEnabled = true;
                        GameRoot.UI.Tutorial.ShowTopMessageContainer(new Color(0f, 0f, 0f, 0.8f), () =>
                        {
                            GameRoot.UI.InGame.ShowMorph();
                            GameRoot.UI.Tutorial.ShowTopMessage(TutorialUI.MessageType.Morph, null);
                        });
                    });
                });
                break;
            case TutorialState.CollideWait:
                // Movement resumes but support stays off. Update therefore does not halt the
                // player, and OnPinch and OnClickMorph ignore input, so the next gimmick is met
                // with the current shape and scale.
                m_MoveEnabled = true;
                GameRoot.UI.InGame.HideMorph();
                GameRoot.UI.Tutorial.HideTopMessage(() =>
                {
                    GameRoot.UI.Tutorial.HideTopMessageContainer(null);
                });
                break;
            case TutorialState.Collide:
                // Waits for a timeout of 1, then shows a red-tinted message, and after a further
                // timeout of 2 moves to StartWait.
                this.SetTimeout(() =>
                {
                    GameRoot.UI.Tutorial.ShowCenterMessageContainer(new Color(0.5f, 0f, 0f, 0.8f), () =>
                    {
                        GameRoot.UI.Tutorial.ShowCenterMessage(TutorialUI.MessageType.Collide, () =>
                        {
                            this.SetTimeout(() =>
                            {
                                ChangeTutorialState(TutorialState.StartWait);
                            }, 2);
                        });
                    });
                }, 1);
                break;
            case TutorialState.StartWait:
                GameRoot.UI.Tutorial.HideCenterMessage(() =>
                {
                    GameRoot.UI.Tutorial.HideCenterMessageContainer(() =>
                    {
                        // Owner.Reset runs while the screen is clear between the collide message
                        // and the start message.
                        Owner.Reset();
                        var color = Color.blue;
                        color.a = 0.8f;
                        GameRoot.UI.Tutorial.ShowCenterMessageContainer(color, () =>
                        {
                            GameRoot.UI.Tutorial.ShowCenterMessage(TutorialUI.MessageType.Start, () =>
                            {
                                this.SetTimeout(() =>
                                {
                                    GameRoot.UI.Tutorial.HideCenterMessage(() =>
                                    {
                                        GameRoot.UI.Tutorial.HideCenterMessageContainer(() =>
                                        {
                                            // The finished flag is saved before ResumeGame hands
                                            // over to normal play.
                                            CustomSaveData.Data.TutorialFinished = true;
                                            CustomSaveData.Save();
                                            Owner.ResumeGame();
                                        });
                                    });
                                }, 2);
                            });
                        });
                    });
                });
                break;
        }
    }

    private void OnTutorialStateExit(TutorialState state)
    {
    }

    private void ChangeSupportState(SupportState state)
    {
        // A call with the current state returns early, so the per-frame call from Update does not
        // re-show the hint.
        if (m_SupportState == state)
        {
            return;
        }
        // Exit hides both the pinch hint and the shape blink, whatever the old state was.
        OnSupportStateExit(m_SupportState);
        m_SupportState = state;
        OnSupportStateEnter(m_SupportState);
    }

    private void OnSupportStateEnter(SupportState state)
    {
        switch (state)
        {
            case SupportState.PinchIn:
                GameRoot.UI.Tutorial.ShowPinchIn();
                break;
            case SupportState.PinchOut:
                GameRoot.UI.Tutorial.ShowPinchOut();
                break;
            case SupportState.Morph:
                var firstGimmick = Singleton<GimmickManager>.I.FirstInGameGimmick;
                // Only the first answer's shape blinks, because the loop breaks after one pass.
                foreach (var ans in firstGimmick.ShapeAnswers)
                {
                    GameRoot.UI.BlinkShape(ans.shapeType);
                    break;
                }
                break;
        }
    }

    private void OnSupportStateExit(SupportState state)
    {
        GameRoot.UI.Tutorial.HidePinch();
        GameRoot.UI.ClearBlinkShape();
    }

    /// <summary>
    /// Compares the player's shape and scale against the gimmick's first answer. A correct pair
    /// gives None, a wrong shape gives Morph, and the right shape with the wrong scale gives a
    /// pinch direction. For example, with a scale range max of 1.2, a scale of 1.5 gives PinchIn,
    /// and any other incorrect scale gives PinchOut.
    /// </summary>
    private SupportState DecideSupportState(Gimmick gimmick)
    {
        if (!m_SupportEnabled)
        {
            return SupportState.None;
        }

        var playerShapeType = GameRoot.Player.CurrentShapeType;
        var scale = GameRoot.Player.CurrentScale;
        foreach (var ans in gimmick.ShapeAnswers)
        {
            // Answers are checked in order; the first answer decides the result.
            if (ans.IsCorrect(playerShapeType, scale))
            {
                return SupportState.None;
            }
            else if (ans.shapeType != playerShapeType)
            {
                return SupportState.Morph;
            }
            else
            {
                // The shape matches but the scale does not: the pinch hint shows which way to go.
                return scale > ans.scaleRange.max ? SupportState.PinchIn : SupportState.PinchOut;
            }
        }
        // Reached only when there are no answers.
        return SupportState.None;
    }
}
