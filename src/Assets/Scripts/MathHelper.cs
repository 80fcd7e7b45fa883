/*
 * Static random-number helpers that pass their arguments straight to Unity's random generator.
 */
using UnityEngine;
using System;

// 数学系ライブラリ
public class MathHelper : MonoBehaviour
{
    // ランダム0-1
    public static float GenRand( float min = 0f, float max = 1f )
    {
        return UnityEngine.Random.Range( min, max );
    }

    // ランダム_int
    public static int GenRand( int min, int max )
    {
        // The integer overload excludes max, so GenRand(0, 3) returns 0, 1 or 2.
        return UnityEngine.Random.Range( min, max );
    }
}
