/*
 * Sums NGUI drag deltas over one drag. When the drag ends, it runs one of four direction callback
 * lists, chosen by the angle of the total from straight up, and then the onSwipeEnd list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Swipe action.
/// </summary>
public class SwipeTrigger : MonoBehaviour
{
    #region Variable

    //スワイプ処理中のオブジェクト
    public static SwipeTrigger current;

    //ドラッグの移動量の合計
    public Vector2 total;

    //スワイプを行った時の処理
    public List<EventDelegate> onSwipeEnd = new List<EventDelegate>();
    public List<EventDelegate> onSwipeUp = new List<EventDelegate>();
    public List<EventDelegate> onSwipeDown = new List<EventDelegate>();
    public List<EventDelegate> onSwipeLeft = new List<EventDelegate>();
    public List<EventDelegate> onSwipeRight = new List<EventDelegate>();

    #endregion

    #region Input Event

    //スワイプが始まった時
    void OnDragStart()
    {
        total = Vector2.zero;
    }

    //ドラック処理
    void OnDrag(Vector2 delta) 
    {
        total += delta;
    }

    //スワイプが終わった時
    void OnDragEnd()
    {
        float angle = Vector2.Angle(Vector2.up, total);
        // current points at this trigger only while the callbacks run, so handlers can tell which
        // trigger fired.
        current = this;

        // Vector2.Angle is unsigned, from 0 to 180. A total of (30, 40) gives about 37 and counts
        // as up; (-50, 10) gives about 79 and, with negative x, counts as left.
        if (angle <= 45f)
        {
            EventDelegate.Execute(onSwipeUp);
        }
        else if (45f < angle && angle <= 135f)
        {
            if (total.x < 0f)
            {
                EventDelegate.Execute(onSwipeLeft);
            }
            else
            {
                EventDelegate.Execute(onSwipeRight);
            }
        }
        else
        {
            EventDelegate.Execute(onSwipeDown);
        }

        EventDelegate.Execute(onSwipeEnd);
        current = null;
    }

    #endregion
}
