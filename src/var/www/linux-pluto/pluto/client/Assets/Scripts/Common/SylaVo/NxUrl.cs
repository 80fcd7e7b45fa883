/*
 * Appends a UTC Date query parameter, joining with & when the URL already has a query.
 */
using System;
using UnityEngine;

public static class NxUrl
{
	public static string AppendNowDate(string url)
	{
		var str = "Date=" + DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ");		
		if(url.Contains("?")){
			return url+"&"+str;
		} else {
			return url+"?"+str;
		}
	}
}
