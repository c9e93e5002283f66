/*
 * Shapes a speed trail behind the wheel from a three-point history of positions one unit behind
 * turnWheel. FixedUpdate appends the newest point, trims the list to three, places pointB to
 * pointD on them and aims each at the next. Update fades the trail with speed and turns it off
 * below 100. OnEnable and Teleporting seed three identical points, so the history is never short
 * and the trail collapses at a jump instead of stretching across it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailControl : MonoBehaviour
{
    public SkinnedMeshRenderer meshRender;
    public Renderer tyreRenderer;

    [System.NonSerialized]
    public bool gamePaused;

    public Transform pointA, pointB, pointC, pointD;

    private Vector3 prevPositionA, prevPositionB;
    private Transform wheelTrans;
    private Color trailColor;
    private Speedometer speedometer;
    private float timeEnabled;

    private List<Vector3> points = new List<Vector3>();

    void Awake()
    {
        wheelTrans = GameObject.FindWithTag(TagNames.Player).GetComponent<Wheel>().turnWheel;
        speedometer = GameObject.FindWithTag(TagNames.Speedometer).GetComponent<Speedometer>();
        trailColor = meshRender.material.GetColor("_EmissiveColor");
    }

    void OnEnable()
    {
        points.Add(wheelTrans.position + wheelTrans.forward * -1);
        points.Add(wheelTrans.position + wheelTrans.forward * -1);
        points.Add(wheelTrans.position + wheelTrans.forward * -1);

        timeEnabled = Time.time;
    }

    public void Teleporting()
    {
        points.Add(wheelTrans.position + wheelTrans.forward * -1);
        points.Add(wheelTrans.position + wheelTrans.forward * -1);
        points.Add(wheelTrans.position + wheelTrans.forward * -1);
    }

    void Update()
    {
        //pointA
        pointA.position = wheelTrans.position + wheelTrans.forward * -1;
        pointA.rotation = wheelTrans.rotation;

        if (gamePaused)
        {
            return;
        }

        pointB.LookAt(pointA.position, pointA.up);

        // Intensity is 0 at speed 100, 0.35 at 150, and reaches 1 at about 243.
        trailColor.a = Mathf.Clamp01((speedometer.CurrentSpeed - 100) * .007f);

        tyreRenderer.material.SetFloat("_EmissiveTyreIntensity", trailColor.a);

        //velocidad menor a lo necesario, desactiva el trail
        if (speedometer.CurrentSpeed < 100)
        {
            // Reports how long the trail stayed enabled, measured from OnEnable.
            speedometer.SetTimeOver100KmH(Time.time - timeEnabled);

            meshRender.material.SetFloat("_EmissiveTyreIntensity", 0);
            gameObject.SetActive(false);
        }
        else
        {
            meshRender.material.SetColor("_EmissiveColor", trailColor);
        }
    }

    void FixedUpdate()
    {
        if (gamePaused)
        {
            return;
        }
        points.Add(wheelTrans.position + wheelTrans.forward * -1);
        // A while loop is used because OnEnable or Teleporting may have left more than three
        // points.
        while (points.Count > 3)
        {
            points.RemoveAt(0);
        }

        pointB.position = points[points.Count - 1];
        pointC.position = points[points.Count - 2];
        pointD.position = points[points.Count - 3];
        pointC.LookAt(pointB, wheelTrans.up);
        pointD.LookAt(pointC, wheelTrans.up);
    }
}
