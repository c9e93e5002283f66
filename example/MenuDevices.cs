// The host's part: the devices-online counter of the "Menu" scene, pointed at the service from DEVICES_URL; the exit
// panel's Quit logs the device off.
using System;
using UnityEngine;
using UnityEngine.UI;

static partial class Menu
{
	static partial void Devices(Transform canvas)
	{
		Text number = Build.Label("DevicesOnline", canvas);
		number.enabled = false;
		DevicesOnline devices = number.gameObject.Add<DevicesOnline>(d =>
		{
			d.isMenu = true;
			d.numText = number;
			d.urlWebService = Environment.GetEnvironmentVariable("DEVICES_URL") ?? "http://127.0.0.1:8780/sw/dbsql/";
		});
		canvas.Find("ExitPanel/Quit").GetComponent<Button>().onClick.AddPersistentListener(devices, "LogOffDevice");
	}
}
