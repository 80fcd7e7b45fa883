/*
 * Reads the device position from Unity's location service into public properties. getLocation and
 * getLocationStart are coroutines that start the service and poll its status once a second, up to
 * 120 times. If the service comes up, they copy lastData into the properties and invoke the
 * callback with true. getLocation stops the service right after this read, while getLocationStart
 * leaves it running until getLocationStop is called. Meanwhile Update refreshes the same
 * properties every frame, and putLog writes them out.
 */
#pragma warning disable 219	// warning CS0219: The variable is assigned but its value is never used

using System;
using System.Collections;
using UnityEngine;


public class GPSLoader : MonoBehaviour
{
	//! X座標.
	public float latitude{ get; set; }
	//! Y座標.
	public float longitude{ get; set; }
	public float altitude{ get; set; }
	public float horizontalAccuracy{ get; set; }
	public float verticalAccuracy{ get; set; }
	//! Update time.
	public double timestamp{ get; set; }

	// 座標情報が正常に取れているか
	public bool IsGetLocation {
		get {
			// Only a disabled service or a Failed status yields false, so Stopped and Initializing
			// still count as true.
			if (!Input.location.isEnabledByUser || Input.location.status == LocationServiceStatus.Failed) {
				return false;
			} else {
				return true;
			}
		}
	}
	
	// 現在地を取得
	public IEnumerator getLocation(Action<bool> callback)
	{
		// User has not enabled GPS in the settings.
		if (!Input.location.isEnabledByUser) {
			// The coroutine ends here without calling the callback, as it does on the timeout and
			// failure paths below.
			yield break;
		}
		
		// Starts the location service.
		Logger.info("Input.location.Start()");
		Input.location.Start();
		
		// Waits until the location service initializes
		int maxWait = 120;
		// Each pass waits one second, so the wait lasts at most about 120 seconds and ends early
		// once the status leaves Initializing.
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
			yield return new WaitForSeconds(1.0f);
			maxWait--;
		}
		
		// Service didn't initialize in 120 seconds
		if (maxWait < 1) {
			Logger.info("Timed out");
			yield break;
		}
		
		if (Input.location.status == LocationServiceStatus.Failed) {
			Logger.info("Unable to determine device location");
			yield break;
		}
		
		// These values are a single snapshot taken before the service is stopped below.
		this.latitude = Input.location.lastData.latitude;				
		this.longitude = Input.location.lastData.longitude;
		this.altitude = Input.location.lastData.altitude;
		this.horizontalAccuracy = Input.location.lastData.horizontalAccuracy;
		this.verticalAccuracy = Input.location.lastData.verticalAccuracy;
		this.timestamp = Input.location.lastData.timestamp;				
		
		Logger.info ("Input.location.Stop()");
		// After Stop the status no longer matches Failed or Initializing, so Update keeps copying
		// lastData into the properties.
		Input.location.Stop();
		
		if ( callback != null )	{ callback(true); }
	}
	
	// 現在地を取得
	public IEnumerator getLocationStart(Action<bool> callback)
	{
		// User has not enabled GPS in the settings.
		if (!Input.location.isEnabledByUser) {
			yield break;
		}
		
		// Starts the location service.
		Logger.info("Input.location.Start()");
		Input.location.Start();
		
		// Waits until the location service initializes
		int maxWait = 120;
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) {
			yield return new WaitForSeconds(1.0f);
			maxWait--;
		}
		
		// Service didn't initialize in 120 seconds
		if (maxWait < 1) {
			Logger.info("Timed out");
			yield break;
		}
		
		if (Input.location.status == LocationServiceStatus.Failed) {
			Logger.info("Unable to determine device location");
			yield break;
		}
		
		this.latitude = Input.location.lastData.latitude;				
		this.longitude = Input.location.lastData.longitude;
		this.altitude = Input.location.lastData.altitude;
		this.horizontalAccuracy = Input.location.lastData.horizontalAccuracy;
		this.verticalAccuracy = Input.location.lastData.verticalAccuracy;
		this.timestamp = Input.location.lastData.timestamp;				
		
		// The service stays running, so Update keeps the properties current until getLocationStop
		// is called.
		if ( callback != null )	{ callback(true); }
	}
	
	public void getLocationStop()
	{
		Input.location.Stop();
	}
	
	void Update()
	{
		// Both Running and Stopped pass this check, so lastData is copied whenever the service is
		// neither failed nor starting.
		if (Input.location.status != LocationServiceStatus.Failed && 
			Input.location.status != LocationServiceStatus.Initializing)
		{
			this.latitude = Input.location.lastData.latitude;				
			this.longitude = Input.location.lastData.longitude;
			this.altitude = Input.location.lastData.altitude;
			this.horizontalAccuracy = Input.location.lastData.horizontalAccuracy;
			this.verticalAccuracy = Input.location.lastData.verticalAccuracy;
			this.timestamp = Input.location.lastData.timestamp;
		}
	}
	
	public void putLog()
	{
		// When the user has disabled location, nothing is logged at all.
		if (Input.location.isEnabledByUser)
		{
			if (Input.location.status == LocationServiceStatus.Failed) {
				Logger.info("Unable to determine device location");
				return;
			}
			
			// Access granted and location value could be retrieved
			string s1 = "Location:";
			// The logged values come from the cached properties, which hold the last copy made,
			// not a fresh read.
			s1 += " " + this.latitude.ToString();				
			s1 += " " + this.longitude.ToString();
			s1 += " " + this.altitude.ToString();
			s1 += " " + this.horizontalAccuracy.ToString();
			s1 += " " + this.verticalAccuracy.ToString();
			s1 += " " + this.timestamp.ToString();
			Logger.info ("<color=cyan>" + s1 + "</color>");
		}
	}
}
