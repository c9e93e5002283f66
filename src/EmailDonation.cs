/*
 * Opens the device's mail app with a new message to the contact address.
 */
using UnityEngine;

public class EmailDonation : MonoBehaviour {
    public void OnClickTouch()
    {
        Application.OpenURL("mailto:info@studio.example");
    }
}
