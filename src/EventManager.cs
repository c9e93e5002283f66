/*
 * Static teleport broadcast: subscribers add handlers, Teleporting invokes them if any exist, and
 * CleanEvents drops every subscriber.
 */
using UnityEngine;

public class EventManager
{
		public delegate void DelegateEvent ();
		public static event DelegateEvent TeleportedEvents;

		public static void CleanEvents ()
		{
				TeleportedEvents = null;
		}

		public static void Teleporting ()
		{
				if (TeleportedEvents != null) {
						TeleportedEvents.Invoke ();
				}
		}
}
