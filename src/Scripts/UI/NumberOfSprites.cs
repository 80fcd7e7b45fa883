/*
 * Draws a string as a row of atlas sprites, one hidden child UISprite per character. ShowNumber is
 * the single entry point: Start and every property setter call it with the "NO" sentinel so that
 * the stored mText is kept. It rebuilds the child sprites only when the text length changes. It
 * then maps each character to a sprite name, sizes and tints it, and hands off to ShowLeft,
 * ShowCenter or ShowRight, which position the sprites side by side. Layout runs after sizing
 * because the layout methods read each sprite's localSize.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberOfSprites : MonoBehaviour
{
    /// <summary>
    /// Fixed advance per character, before scaling, used when mEqualInterval is set; e.g. scale 1.5
    /// and crack 2 give 22 × 1.5 + 2 = 35 local units per character.
    /// </summary>
    private const float DefaultInterval = 22.0f;

    /// <summary>
    /// Each character becomes one sprite; writing this public field directly does not redraw until
    /// ShowNumber runs.
    /// </summary>
    [SerializeField]
    public string mText = string.Empty;

    [SerializeField]
    private SortPosition mSortPos = SortPosition.Center;

    /// <summary>
    /// Applied both to each sprite's localScale and to the spacing arithmetic in the layout
    /// methods.
    /// </summary>
    [SerializeField]
    private float mFontScale = 1.0f;

    // Set to true to tint the sprites yellow
    [SerializeField]
    private bool mYellow;

    // Set to true to tint the sprites red
    [SerializeField]
    private bool mRed;

    // Set to true to tint the sprites green
    [SerializeField]
    private bool mGreen;

    // Set to true to use fixed interval
    [SerializeField]
    private bool mEqualInterval;

    // Intervals of each letter
    [SerializeField]
    private float mCrack;

    // Depth in the draw queue
    [SerializeField]
    private int mDepth;

    /// <summary>
    /// Assigned to sprites only when they are created, so existing sprites keep the atlas they were
    /// built with.
    /// </summary>
    [SerializeField]
    private UIAtlas mAtlas;

    /// <summary>
    /// Sprites in text order: entry i draws mText[i]; ShowNumber keeps the count equal to
    /// mText.Length.
    /// </summary>
    List<UISprite> spObj = new List<UISprite>();

    /// <summary>
    /// Text length the current sprites were built for; 0 means none are built. An equal length lets
    /// ShowNumber reuse the sprites.
    /// </summary>
    int oldDigit = 0;

    public string text
    {
        get
        {
            return mText;
        }

        set
        {
            mText = value;
            // "NO" is the sentinel meaning keep mText; setting mText first is what lets the
            // literal text "NO" still be displayed.
            ShowNumber("NO");
        }
    }

    public SortPosition SortPos
    {
        get
        {
            return mSortPos;
        }

        set
        {
            mSortPos = value;
            ShowNumber("NO");
        }
    }

    public float FontScale
    {
        get
        {
            return mFontScale;
        }

        set
        {
            mFontScale = value;
            ShowNumber("NO");
        }
    }

    /// <summary>
    /// Write-only; each of these setters triggers a full restyle and relayout.
    /// </summary>
    public bool Yellow
    {
        set
        {
            mYellow = value;
            ShowNumber("NO");
        }
    }

    public bool Red
    {
        set
        {
            mRed = value;
            ShowNumber("NO");
        }
    }

    public bool Green
    {
        set
        {
            mGreen = value;
            ShowNumber("NO");
        }
    }

    public bool EqualInterval
    {
        set
        {
            mEqualInterval = value;
            ShowNumber("NO");
        }
    }

    public float Crack
    {
        set
        {
            mCrack = value;
            ShowNumber("NO");
        }
    }

    public int Depth
    {
        set
        {
            mDepth = value;
            ShowNumber("NO");
        }
    }

    /// <summary>
    /// Draws the serialized text once the component starts.
    /// </summary>
    void Start()
    {
        ShowNumber("NO");
    }

    void Update()
    {
    }

    /// <summary>
    /// A non-"NO" argument replaces mText before drawing; otherwise the current mText is redrawn.
    /// </summary>
    public void ShowNumber(string setNo = "NO")
    {
        if (setNo != "NO")
        {
            mText = setNo;
        }

        // Empty text destroys everything CollectGameObjects returns except this object itself,
        // then resets oldDigit so the next non-empty text rebuilds.
        if (mText == string.Empty)
        {
            GameObject[] gos = GameHelper.CollectGameObjects(gameObject).ToArray();
            for (int i = 0; i < gos.Length; i++)
            {
                if (gameObject != gos[i])
                {
                    DestroyImmediate(gos[i].gameObject);
                }
            }

            oldDigit = 0;
            return;
        }

        // Example: "12" to "34" keeps both sprites and only renames them; "12" to "123" destroys
        // them and builds three new ones.
        bool flag = true;
        if (oldDigit == mText.Length)
        {
            flag = false;
        }

        oldDigit = mText.Length;

        if (flag)
        {
            GameObject[] gos = GameHelper.CollectGameObjects(gameObject).ToArray();
            for (int i = 0; i < gos.Length; i++)
            {
                if (gameObject != gos[i])
                {
                    DestroyImmediate(gos[i].gameObject);
                }
            }

            spObj.Clear();

            for (int i = 0; i < mText.Length; i++)
            {
                // Each sprite gets its own UI-layer object hidden from the hierarchy and parented
                // here, so the positions set later are local to this object.
                GameObject obj = new GameObject();
                obj.layer = GameHelper.UILayer;
                obj.hideFlags = HideFlags.HideInHierarchy;
                obj.transform.parent = gameObject.transform;
                obj.AddComponent<UISprite>();
                UISprite sprite = obj.GetComponent<UISprite>();
                sprite.atlas = mAtlas;
                sprite.depth = mDepth;
                spObj.Add(sprite);
            }
        }

        int cnt = 0;
        // The loop variable shadows the list field; cnt walks mText in step with it.
        foreach (UISprite spObj in spObj)
		{
            // Listed symbols and upper-case letters map to named icons and a–z map to rank icons;
            // anything else is appended to a prefix.
            if (mText[cnt] == ':')
            {
                spObj.spriteName = "icon_select_colon";
            }
            else if (mText[cnt] == '/')
            {
                spObj.spriteName = "icon_slash";
            }
            else if (mText[cnt] == 'L')
            {
                spObj.spriteName = "icon_lv";
            }
            else if (mText[cnt] == 'Y')
            {
                spObj.spriteName = "icon_lvmax2";
            }
            else if (mText[cnt] == 'M')
            {
                spObj.spriteName = "icon_lvmax3";
            }
            else if (mText[cnt] == 'S')
            {
                spObj.spriteName = "icon_star";
            }
            // Rankings
            else if (mText[cnt] == 'a')
            {
                spObj.spriteName = "icon_rank_g";
            }
            else if (mText[cnt] == 'b')
            {
                spObj.spriteName = "icon_rank_g+";
            }
            else if (mText[cnt] == 'c')
            {
                spObj.spriteName = "icon_rank_g++";
            }
            else if (mText[cnt] == 'd')
            {
                spObj.spriteName = "icon_rank_f";
            }
            else if (mText[cnt] == 'e')
            {
                spObj.spriteName = "icon_rank_f+";
            }
            else if (mText[cnt] == 'f')
            {
                spObj.spriteName = "icon_rank_f++";
            }
            else if (mText[cnt] == 'g')
            {
                spObj.spriteName = "icon_rank_e";
            }
            else if (mText[cnt] == 'h')
            {
                spObj.spriteName = "icon_rank_e+";
            }
            else if (mText[cnt] == 'i')
            {
                spObj.spriteName = "icon_rank_e++";
            }
            else if (mText[cnt] == 'j')
            {
                spObj.spriteName = "icon_rank_d";
            }
            else if (mText[cnt] == 'k')
            {
                spObj.spriteName = "icon_rank_d+";
            }
            else if (mText[cnt] == 'l')
            {
                spObj.spriteName = "icon_rank_d++";
            }
            else if (mText[cnt] == 'm')
            {
                spObj.spriteName = "icon_rank_c";
            }
            else if (mText[cnt] == 'n')
            {
                spObj.spriteName = "icon_rank_c+";
            }
            else if (mText[cnt] == 'o')
            {
                spObj.spriteName = "icon_rank_c++";
            }
            else if (mText[cnt] == 'p')
            {
                spObj.spriteName = "icon_rank_b";
            }
            else if (mText[cnt] == 'q')
            {
                spObj.spriteName = "icon_rank_b+";
            }
            else if (mText[cnt] == 'r')
            {
                spObj.spriteName = "icon_rank_b++";
            }
            else if (mText[cnt] == 's')
            {
                spObj.spriteName = "icon_rank_a";
            }
            else if (mText[cnt] == 't')
            {
                spObj.spriteName = "icon_rank_a+";
            }
            else if (mText[cnt] == 'u')
            {
                spObj.spriteName = "icon_rank_a++";
            }
            else if (mText[cnt] == 'v')
            {
                spObj.spriteName = "icon_rank_s";
            }
            else if (mText[cnt] == 'w')
            {
                spObj.spriteName = "icon_rank_s+";
            }
            else if (mText[cnt] == 'x')
            {
                spObj.spriteName = "icon_rank_s++";
            }
            else if (mText[cnt] == 'y')
            {
                spObj.spriteName = "icon_rank_ss";
            }
            else if (mText[cnt] == 'z')
            {
                spObj.spriteName = "icon_rank_sss";
            }
            else
            {
                // Example: '7' becomes "icon_select_7".
                spObj.spriteName = "icon_select_" + mText[cnt];
            }

            // Depth and scale are reapplied on every call because the setters only store values.
            spObj.depth = mDepth;
            spObj.transform.localScale = new Vector3(mFontScale, mFontScale, 1);
            UISpriteData info = spObj.GetAtlasSprite();
            // Sizes the sprite to its atlas entry's native width and height; localScale then
            // enlarges or shrinks it.
            spObj.SetDimensions(info.width, info.height);
            // Reset to white first so clearing every tint flag restores the default colour.
            spObj.color = new Color(1f, 1f, 1f);

            // The checks run in sequence, so when several flags are set the last wins: green over
            // red over yellow.
            if (mYellow)
            {
                spObj.color = new Color(1f, 1f, 0f);
            }

            if (mRed)
            {
                spObj.color = new Color(1f, 0.4f, 0.4f);
            }

            if (mGreen)
            {
                spObj.color = new Color(0.6f, 1f, 0f);
            }

            cnt++;
		}

        switch (mSortPos)
        {
            case SortPosition.Left:
                ShowLeft();
                break;

            case SortPosition.Center:
                ShowCenter();
                break;

            case SortPosition.Right:
                ShowRight();
                break;
        }
    }

    /// <summary>
    /// Left edge at x = 0, growing to +x, with each sprite centred in its slot; e.g. widths 20 and
    /// 30, scale 1, crack 2 give slots 22 and 32 and centres 11 and 38.
    /// </summary>
    private void ShowLeft()
    {
        float pos = 0f;

        foreach (UISprite spObj in spObj)
        {
            // Slot width is the sprite width times scale plus the gap.
            float add = spObj.localSize.x * mFontScale + mCrack;
            if (mEqualInterval)
            {
                add = DefaultInterval * mFontScale + mCrack;
            }

            spObj.transform.localPosition = new Vector3(pos + add / 2f, 0f, 0f);

            pos += add;
        }
    }

    /// <summary>
    /// Two passes: the first sums the slot widths, the second starts at minus half that sum; e.g.
    /// slots 22 and 32 give width 54, start −27, centres −16 and 11.
    /// </summary>
    private void ShowCenter()
    {
        float width = 0f;
        foreach (UISprite spObj in spObj)
        {
            float add = spObj.localSize.x * mFontScale + mCrack;
            if (mEqualInterval)
            {
                add = DefaultInterval * mFontScale + mCrack;
            }

            width += add;
        }

        float pos = -width / 2.0f;

        foreach (UISprite spObj in spObj)
        {
            float add = spObj.localSize.x * mFontScale + mCrack;
            if (mEqualInterval)
            {
                add = DefaultInterval * mFontScale + mCrack;
            }
            
            spObj.transform.localPosition = new Vector3(pos + add / 2f, 0f, 0f);

            pos += add;
        }
    }

    /// <summary>
    /// Walks from the last sprite backwards so the right edge sits at x = 0; e.g. slots 22 and 32
    /// give centres −43 for the first sprite and −16 for the last.
    /// </summary>
    private void ShowRight()
    {
        float pos = 0f;

        UISprite[] spObjs = spObj.ToArray();
        for (int i = spObjs.Length - 1; 0 <= i; i--)
        {
            float add = spObjs[i].localSize.x * mFontScale + mCrack;
            if (mEqualInterval)
            {
                add = DefaultInterval * mFontScale + mCrack;
            }

            spObjs[i].transform.localPosition = new Vector3(pos - add / 2f, 0f, 0f);

            pos -= add;
        }
    }

    /// <summary>
    /// Chooses the anchor that ShowNumber passes to a layout method.
    /// </summary>
    public enum SortPosition
    {
        Left,
        Center,
        Right,
    }
}
