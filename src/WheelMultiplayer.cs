using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Remote the position of each player.
/// </summary>
public class WheelMultiplayer : MonoBehaviour
{
    /// <summary>
    /// Is the synchronization toward the other player enabled?
    /// </summary>
    public bool SyncEnabled
    {
        get {  return sendMyInfos; }
    }

    public GameObject projShadow;                               //the wheel's projective shadow
    public GameObject tyre;                                     //Tyre mesh to slightly move when moving so it looks more believable
    public Transform[] listToShow;                              //the object to disable in the other player
    private Transform myPlayerTrans;                            //my player transform
    private Wheel wheelScript;                                  //the reference to my Wheel Script

    private Image batteryUI;                                    //Battery UI information
    private Image healthUI;                                     //Health UI information	
    private MultiPlayerController multiPlayerController;        //the reference to multiPlayerController
    private MultiplayerEffects multiplayerEffects;              //the reference to multiplayerEffects

    private float timerUpdatePosition;                          //time from last rigidbody update received
    private Vector3 lastPosition;                               //my last position
    private float volumeMaxEngine;                              //the engine volume setting of the phone
    private bool sendMyInfos;                                   //this is true until other player has not lost connection
    private bool sentIamNotMoving;                              //I told the other player I am not moving
    private bool otherPlayerNotMoving;                          //do not update the position
    private Vector3 lastOtherPosition;                          //freeze the position of the other player if disable
    private bool checkFallingSpeed;                             //avoid falling on the track
    private Vector3 lastPosSent = Vector3.zero;                 //last position sent to the other wheel

    void Awake()
    {
        //init references        
        multiPlayerController = GameObject.FindWithTag(TagNames.GameController).GetComponent<MultiPlayerController>();
        myPlayerTrans = GameObject.FindWithTag(TagNames.Player).transform;
        multiplayerEffects = GlobalVariables.NetworkManager.GetComponent<MultiplayerEffects>();
        wheelScript = myPlayerTrans.GetComponent<Wheel>();
        batteryUI = myPlayerTrans.GetComponent<BatteryControl>().batteryLevelUI;
        healthUI = myPlayerTrans.GetComponent<HealthControl>().healthLevelUI;

        // Each player has one instance of this object per wheel; the local one only sends data, so
        // its visuals are removed.
        if (networkView.isMine)
        {
            multiPlayerController.myPlayerObj = this;
            //hide the other wheel and disable collider and renderer in own player
            foreach (Transform trans in listToShow)
            {
                Destroy(trans.gameObject);
            }
            Destroy(renderer);
            Destroy(collider);
            // Remote copies begin at the spawn position; lastPosition seeds the tyre rotation
            // distance.
            transform.position = myPlayerTrans.position;            
            name = "My Player";
            sendMyInfos = true;
        }
        else
        {
            gameObject.tag = TagNames.OtherPlayer;
            multiplayerEffects.otherPlayer = transform;
            multiPlayerController.otherPlayerObj = this;
            foreach (Transform trans in listToShow) {
                trans.gameObject.SetActive(true);
            }
            collider.enabled = renderer.enabled = true;
            name = "Other Player";
            lastPosition = transform.position;
        }
        volumeMaxEngine = PreviewLabs.PlayerPrefs.GetFloat("SFXVolume", 1f);
        if (volumeMaxEngine > 0)
            audio.Play();
        else
            Destroy(audio);
    }
    void LateUpdate()
    {
        if (checkFallingSpeed)  //when the Wheel Control Script is active
        {
            // A squared speed above 400 is more than 20 units/s; it loses 4% per frame while
            // checkFallingSpeed is set.
            if (myPlayerTrans.rigidbody.velocity.sqrMagnitude > 400f)
                myPlayerTrans.rigidbody.velocity *= 0.96f;
        }
        if (sendMyInfos)
        {
            //I send my position and velocity
            if (myPlayerTrans.rigidbody.velocity.sqrMagnitude > 0.001f)
            {
                //I'm actually moving
                if (lastPosSent != myPlayerTrans.position)
                {
                    // There is gonna be a lag since this implies a wait and see policy, where the other user gets player info
                    // after the move has already occurred (but he won't see it move until our next update when he figures we moved)
                    // however it won't be jerky at all.
                    networkView.RPC("SyncRigidBody", RPCMode.Others, myPlayerTrans.position, myPlayerTrans.rigidbody.velocity,
                                    wheelScript.turnWheel.rotation);
                    lastPosSent = myPlayerTrans.position;
                }
                sentIamNotMoving = false;
            }
            else if (!sentIamNotMoving)
            {
                //I'm not moving so I tell the other player
                sentIamNotMoving = true;
                networkView.RPC("SyncRigidBodyNotMoving", RPCMode.Others, myPlayerTrans.position);
            }
        }
        else if (!networkView.isMine)
        {
            if(audio)
            {
                if (rigidbody.velocity.sqrMagnitude > 0f)
                {
                    //Is moving and detect the forward speed
                    Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);
                    // Example: a forward speed of 30 gives a pitch target of 0.4 and a volume of
                    // 0.6 of the maximum.
                    audio.pitch = Mathf.Lerp(audio.pitch, 0.1f + (Mathf.Abs(localVelocity.z)) * 0.01f, Time.deltaTime * 10f);
                    audio.volume = Mathf.Lerp(audio.volume, Mathf.Clamp01((Mathf.Abs(localVelocity.z)) * 0.02f) * volumeMaxEngine, Time.deltaTime * 10f);
                }
            }
            // Eases toward the last reported spot instead of snapping, at about twice per second.
            if (otherPlayerNotMoving) //freeze the position if sendMyInfo is disable: the other player told me that it's not moving
                transform.position = Vector3.Lerp(transform.position, lastOtherPosition, Time.deltaTime * 2f);
        }
    }

    /// <summary>
    /// Infos: received from the remote player: send my infos to him.
    /// </summary>
    /// <param name="batteryLevel"></param>
    /// <param name="healthLevel"></param>
    [RPC]
    void InfosFromOtherPlayer(float batteryLevel, float healthLevel)
    {
        batteryUI.fillAmount = batteryLevel;
        healthUI.fillAmount = healthLevel;
    }

    /// <summary>
    /// Call the coroutine
    /// </summary>
    [RPC]
    void IAmFollowed()
    {
        StartCoroutine("IAmFollowedRoutine");
    }

    /// <summary>
    /// if the other player is not moving i get freeze.
    /// </summary>
    [RPC]
    void SyncRigidBodyNotMoving(Vector3 otherPosition)
    {
        otherPlayerNotMoving = true;
        lastOtherPosition = otherPosition;
    }
    /// <summary>
    /// I receive the other player position, velocity and rotation.
    /// </summary>
    [RPC]
    void SyncRigidBody(Vector3 position, Vector3 rigiVel, Quaternion rotation)
    {
        otherPlayerNotMoving = false;   //if i receive a rigidbody sync i know I'm not frozen.
        // Time since the previous sync; on the first one, or two in one frame, a frame time is
        // used so the lerp still moves.
        float interval = Time.time - timerUpdatePosition;
        if (interval == 0f)
            interval = Time.deltaTime;
        //calc the distance from my last position to rotate the wheels
        float distance = Vector3.Distance(transform.position, lastPosition);        //calc the distance from last update to the rigidbody velocity
        rigidbody.velocity = rigiVel;
        transform.rotation = rotation;
        // With an interval of 0.5s or more the factor reaches 1 and the wheel snaps to the
        // received position.
        transform.position = Vector3.Lerp(transform.position, position, interval * 2f);
        if (distance == 0)
            distance = Vector3.Distance(transform.position, lastPosition);
        // A factor of about 57.3 turns distance into degrees (radians to degrees), which fits a
        // tyre of radius 1.
        tyre.transform.Rotate(Vector3.right * distance * 57.33f);   //rotate the wheel
        lastPosition = transform.position;
        timerUpdatePosition = Time.time;
    }
    /// <summary>
    /// Send my state every 1/10 of second until next change.
    /// </summary>
    /// <returns></returns>
    IEnumerator IAmFollowedRoutine()
    {
        // Stops itself once StopSync clears sendMyInfos; each IAmFollowed RPC starts another copy
        // of the loop.
        while (sendMyInfos)
        {
            networkView.RPC("InfosFromOtherPlayer", RPCMode.Others, batteryUI.fillAmount, healthUI.fillAmount);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// the other player is following me so prepare the player for the extra noise.
    /// </summary>
    public void Following()
    {
        volumeMaxEngine = PreviewLabs.PlayerPrefs.GetFloat("EngineVolume", 1f);
        wheelScript.GetComponent<HealthControl>().StopAudioEffects();
    }
    /// <summary>
    /// Disable my data.
    /// </summary>
    public void StopSync()
    {
        sendMyInfos = false;  
    }
    /// <summary>
    /// The player enters in the Dashboard: avoid any movement.
    /// </summary>
    public void Dashboard()
    {
        checkFallingSpeed = true;
    }

    /// <summary>
    /// When the player becomes invisible disable the shadow
    /// </summary>
    void OnBecameInvisible()
    {
        projShadow.SetActive(false);
    }
    /// <summary>
    /// When the player becomes visible enable the shadow
    /// </summary>
    void OnBecameVisible()
    {
        projShadow.SetActive(true);
    }
}
