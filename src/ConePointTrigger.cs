/*
 * Gathers its direct children plus its own transform as cone spawn points. Each time it is
 * enabled, it asks the scene's ConesGenerator for one cone per point.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConePointTrigger : MonoBehaviour
{
    private ConesGenerator conesGenerator;
    private List<Transform> multiPositions = new List<Transform>();

    //***************************

    private void Awake()
    {
        conesGenerator = GameObject.FindWithTag(TagNames.PrefabsGenerators).GetComponent<ConesGenerator>();
        foreach (Transform child in transform)
        {
            multiPositions.Add(child);
        }
        // The own transform goes last, so the list always holds at least one point.
        multiPositions.Add(transform);
    }

    //***************************

    private void OnEnable ()
    {
        conesGenerator.GetCones(multiPositions);
    }
}
