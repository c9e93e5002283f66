/*
 * Polls a web service for the number of online devices and shows it in numText when it is above
 * zero. Each request carries the device id and an MD5 hex of that id followed by secretKey. The
 * first successful reply assigns a device id, which is saved to preferences; an id of 0 means none
 * has been assigned yet. No network, a failed request or a malformed reply schedules another try
 * after intervalCheck seconds through Invoke, while a success repeats only when isMenu is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PreviewLabs;
using System.Security.Cryptography;
using System.Text;

public class DevicesOnline : MonoBehaviour 
{
	public bool isMenu;
	public Text numText;
	
	private int deviceId;
	private int numberOfDevices;
	private string secretKey = "YOUR_SECRET_KEY"; // Must be the same as the one stored on the server
	public string 	urlWebService = "http://devices.example/sw/dbsql/";
	private float intervalCheck = 20;

	// Use this for initialization
	void Start () 
	{
		deviceId = PreviewLabs.PlayerPrefs.GetInt("DeviceId", 0);
		StartCoroutine( ILoadDevicesOnline());
	}
	
	public int NumberOfDevices 
	{
		get { return numberOfDevices; }
	}
	
	public void Refresh()
	{
		// Cancelling first keeps a pending retry from starting a second polling chain alongside
		// this one.
		CancelInvoke("LoadDevicesOnline");
		StartCoroutine( ILoadDevicesOnline());
	}
	
	void LoadDevicesOnline()
	{
		StartCoroutine(ILoadDevicesOnline());
	}
	
	IEnumerator ILoadDevicesOnline()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Invoke("LoadDevicesOnline",intervalCheck);
			yield break;
		}
		
		string hash = Md5Sum( deviceId.ToString() + secretKey );
		string post_url = urlWebService + "deviceLog.php?device_id=" + deviceId.ToString()  + "&hash=" + hash;
		WWW wwwDeviceLog = new WWW(post_url);
		while (!wwwDeviceLog.isDone)
			yield return null;
		if(wwwDeviceLog.error != null)
		{
			Invoke("LoadDevicesOnline",intervalCheck);
			Debug.Log( "Error: " + wwwDeviceLog.error);
			yield break;
		}
		
		// A valid reply has exactly four dash-separated parts and starts with OK. For OK-12-x-345
		// the count is 12, and if no id is stored yet, 345 becomes the device id.
		string [] wwwResult = wwwDeviceLog.text.Split(char.Parse("-"));
		if ( wwwResult.Length == 4 && wwwResult[0] == "OK")
		{
			numberOfDevices = int.Parse(wwwResult[1]);
			if(deviceId == 0)
			{
				deviceId = int.Parse(wwwResult[3]);
				PreviewLabs.PlayerPrefs.SetInt("DeviceId", deviceId);
				PreviewLabs.PlayerPrefs.Flush();
			}
			if(isMenu)
				Invoke("LoadDevicesOnline",intervalCheck);
			if(numText != null)
			{
				if(numberOfDevices > 0)
				{
					numText.text = numberOfDevices.ToString();
					numText.enabled = true;
				}
				else
					numText.enabled = false;
			}
				
		}
		else
			Invoke("LoadDevicesOnline",intervalCheck);
	}
	
	public void LogOffDevice()
	{
		// CancelInvoke with no name stops every pending retry, so polling ends after log-off.
		CancelInvoke();
		if( Application.internetReachability != NetworkReachability.NotReachable && deviceId != 0)
			StartCoroutine(ILogOffDevice());
	}
	
	IEnumerator ILogOffDevice()
	{
		string hash = Md5Sum( deviceId.ToString() + secretKey );
		string post_url = urlWebService + "deviceLoggingOff.php?device_id=" + deviceId.ToString() + "&hash=" + hash;
		WWW wwwDeviceLogOff = new WWW(post_url);
		// The request is only awaited, and its result is not read.
		while (!wwwDeviceLogOff.isDone)
			yield return null;
	}
	
	// Hash the incoming text in MD5
	string Md5Sum( string strToEncrypt )
	{
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		// hash bytes
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash( bytes );
		// Convert the hash bytes to a string (base 16)
		string hashString = "";
		for (int i = 0; i < hashBytes.Length; i++)
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');

		return hashString.PadLeft(32, '0');
	}

}
