/*
 * Keeps a pool of cones. A request reuses inactive cones before instantiating new ones. Every
 * teleport event deactivates the whole pool so its cones can serve later requests.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConesGenerator : MonoBehaviour
{
    public GameObject coneGM;
    private List<ConeControl> myCones = new List<ConeControl>();

    //******************************

    // Инициализация телепорта
    private void Awake()
    {
        EventManager.TeleportedEvents += Teleporting;
    }

    private void OnDestroy()
    {
        EventManager.TeleportedEvents -= Teleporting;
    }

    //******************************

    // Получить конусы
    // conePoints - трансформы точек для конусов
    public void GetCones(List<Transform> conePoints)
    {
        // Points are used from the end of the list backward. Example: with 3 points and one
        // inactive cone, that cone takes point 2, then two new cones take points 1 and 0.
        int newConesCount = conePoints.Count;
        for (int i = 0; i < myCones.Count; i++)
        {
            if (!myCones[i].gameObject.activeSelf)
            {
                myCones[i].gameObject.SetActive(true);
                myCones[i].PositionateTheCone(conePoints[newConesCount - 1]);
                newConesCount--;
            }
            if (newConesCount == 0)
                break;
        }
        // Only the shortfall is instantiated. New cones are parented under this object, and their
        // active state is left as instantiated.
        for (; newConesCount > 0; newConesCount--)
        {
            GameObject tempCone = Instantiate(coneGM) as GameObject;
            tempCone.transform.parent = transform;
            myCones.Add(tempCone.GetComponent<ConeControl>());
            myCones[myCones.Count - 1].PositionateTheCone(conePoints[newConesCount - 1]);
        }
    }

    //******************************

    // Телепортация, выключить все конусы
    private void Teleporting()
    {
        for (int i = 0; i < myCones.Count; i++)
        {
            myCones[i].gameObject.SetActive(false);
        }
    }
}
