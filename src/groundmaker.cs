/*
 * Extends three parallax layers (ground, middle and back) to the left as the camera moves toward
 * negative x. Each layer keeps a three-slot array of its newest pieces and a static x threshold.
 * When the camera passes the threshold, a copy of the newest piece is placed two widths beyond it,
 * and the threshold moves one width further left.
 */
using UnityEngine;

public class GroundMaker : MonoBehaviour
{
    private GameObject cam;
    public GameObject[] grounds;
    public GameObject[] mids;
    public GameObject[] backs;
    private float gdistance;
    private float mdistance;
    private float bdistance;
    private static float lastg;
    private static float lastm;
    private static float lastb;

    // Start is called before the first frame update
    void Start()
    {
        // Spacing between pieces: ground 170.87/7 ≈ 24.41 units, middle 580, back 898.
        gdistance = 170.87f/7;
        mdistance = 580;
        bdistance = 898;
        lastg = grounds[1].transform.position.x;
        lastm = mids[1].transform.position.x;
        lastb = backs[1].transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        cam = GameObject.FindGameObjectWithTag("MainCamera");

        if (cam.transform.position.x <= lastg)
        {
            createObject(gdistance, grounds,lastg);
            lastg -= gdistance;
        }

        if (cam.transform.position.x <= lastm)
        {
            createObject(mdistance,mids,lastm);
            lastm -= mdistance;
        }
        
        if (cam.transform.position.x <= lastb)
        {
            createObject(bdistance,backs,lastb);
            lastb -= bdistance;
        }
    }

    void createObject(float distance, GameObject[] fabs, float lastx)
    {
        // Shifts the slots down so the old newest piece is both the template and the source of y
        // and z, then stores the copy in slot 0.
        fabs[2] = fabs[1];
        fabs[1] = fabs[0];
        GameObject instance = Instantiate(fabs[1],new Vector3(lastx-distance-distance,fabs[0].transform.position.y,fabs[0].transform.position.z), Quaternion.identity);
        // Spawned pieces are kept across scene loads.
        DontDestroyOnLoad(instance);
        fabs[0] = instance;
    }
}
