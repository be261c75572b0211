/*
 * While Animated, swaps a GUITexture among Normal, Hover and Clicked by whether the pointer is
 * over it and the left button is down. ChangeState toggles between holding it on Normal and
 * restoring the state recorded in Awake.
 */
using UnityEngine;

public class GUITextureAnim : MonoBehaviour {
    public AnimationStates AnimationState = AnimationStates.Not;
    AnimationStates defaultState;
    public enum AnimationStates
    {
        Animated,
        Not
    }
    bool changed = false;

    public Texture Normal = null;
    public Texture Hover = null;
    public Texture Clicked = null;

    bool mobile = false;
    void Awake()
    {
        defaultState = AnimationState;
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.WP8Player ||
            Application.platform == RuntimePlatform.BB10Player)
        {
            mobile = true;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (AnimationState == AnimationStates.Animated)
        {
            // On mobile with no finger down, the hit test is skipped and Normal shows.
            if (mobile == true && Input.touchCount < 1)
            {
                guiTexture.texture = Normal;
            }
            else
            {
                if (guiTexture.HitTest(Input.mousePosition) == true)
                {
                    if (Input.GetMouseButton(0))
                    {
                        guiTexture.texture = Clicked;
                    }
                    else
                    {
                        guiTexture.texture = Hover;
                    }
                }
                else
                {
                    guiTexture.texture = Normal;
                }
            }
        }
    }

    /// <summary>
    /// Two calls return to the recorded state; if that state is Not, the texture stays static
    /// either way.
    /// </summary>
    public void ChangeState()
    {
        if (changed == true)
        {
            changed = false;
            AnimationState = defaultState;
        }
        else
        {
            changed = true;
            AnimationState = AnimationStates.Not;
            guiTexture.texture = Normal;
        }
    }
}
