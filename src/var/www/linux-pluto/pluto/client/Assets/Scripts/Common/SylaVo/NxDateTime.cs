/*
 * Returns the current UTC time shifted by eight hours; its Kind stays Utc.
 */
using System;
using UnityEngine;

public static class NxDateTime
{
    public static DateTime TaipeiNow()
    {
        return DateTime.UtcNow.AddHours(8);
    }
}
