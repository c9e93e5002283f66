using UnityEngine;

/// <summary>
/// Zona de triggers para avisar o PLAYER do que ele deve fazer em cada momento.
/// </summary>
public class NotificationZone : MonoBehaviour
{
    public string textToDisplay;
    public bool important;
    public float delay;
    public bool biggerPopUp;
    public bool destroyAfter = true;
    private NotificationsControl notifications;


    void Awake()
    {   
        // An object tagged "notifications" must exist when this wakes.
        notifications = GameObject.FindWithTag(TagNames.Notifications).GetComponent<NotificationsControl>();
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the player's collider triggers the hint.
        if(other.CompareTag(TagNames.Player))
        {
            notifications.ShowNotification(textToDisplay, delay, biggerPopUp, important);

            // Destroying the zone makes the hint show once; otherwise it repeats on each entry.
            if(destroyAfter)
                Destroy(gameObject);
        }
    }
}
