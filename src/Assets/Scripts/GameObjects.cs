/*
 * Named list type for Unity objects; the second constructor copies another list's entries into a
 * new list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjects : List<GameObject>
{
    public GameObjects() : base(){}
    public GameObjects(GameObjects other) : base(other){}
}
